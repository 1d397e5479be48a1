/*
 * Holds the parameters of one scaffolder chosen by its component Guid. Setting Component loads
 * that component's parameter definitions and values at once and marks the view-model loaded. The
 * view-model owns the directory context it passes to its base and disposes it with itself.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory;
using ElviLor.Web.ViewModel.Base;

namespace ElviLor.Web.ViewModel.Engine.Scaffolding;

/// <summary>The parameters of one chosen scaffolder: setting Component (its component Guid) loads its parameter definitions.</summary>
public class ScaffolderComponentVM : ParameterisedVM<ScaffolderComponentVM>
{
    private readonly IDirectoryDbContext _context;

    public ScaffolderComponentVM() : this(CurrentContext)
    {
    }

    private ScaffolderComponentVM(IDirectoryDbContext context) : base(context)
    {
        _context = context;
    }

    [Ignore]
    public override List<IObjectParameterDefinition> ParameterDefinitions { get; set; }

    [Ignore]
    public override List<IObjectParameter> ObjectParameters { get; set; }

    public string Component
    {
        get => Get<string>();
        set
        {
            Set(value);
            // An empty owner Guid is passed, so the parameters come from the component alone and
            // from no saved record.
            LoadParameters(GuidString.Empty, GuidString.Parse(value));
            IsLoaded = true;
        }
    }

    public override void Dispose()
    {
        base.Dispose();
        // The context is disposed only after the base has finished disposing.
        _context.Dispose();
    }
}
