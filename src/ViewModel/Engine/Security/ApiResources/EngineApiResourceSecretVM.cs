using ElviLor.Web.ViewModel.Base;

namespace ElviLor.Web.ViewModel.Engine.Security.ApiResources;

/// <summary>The secrets panel of the API resource editor: it follows the resource the editor shows.</summary>
public class EngineApiResourceSecretVM : BaseVM
{
    public EngineApiResourceSecretVM(EngineApiResourceEditVM parentVM)
    {
    }

    public event Action OnChange = () => { };

    public GuidString SelectedGuid
    {
        get => Get<GuidString>();
        set
        {
            Set(value);
            OnChange();
        }
    }
}
