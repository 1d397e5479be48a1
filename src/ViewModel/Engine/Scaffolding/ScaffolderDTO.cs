using ElviLor.Abstractions.Types;
using Newtonsoft.Json;

namespace ElviLor.Web.ViewModel.Engine.Scaffolding;

/// <summary>A scaffolder component as the scaffolding screen lists it; a chosen one carries its parameter editor.</summary>
public class ScaffolderDTO
{
    public GuidString Guid { get; set; }
    public string Name { get; set; }
    public int Sequence { get; set; }
    public bool IsSelected { get; set; }

    [JsonIgnore]
    public ScaffolderComponentVM Component { get; set; }
}
