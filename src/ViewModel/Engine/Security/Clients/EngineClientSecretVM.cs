using ElviLor.Web.ViewModel.Base;

namespace ElviLor.Web.ViewModel.Engine.Security.Clients;

/// <summary>The secrets panel of the client editor: it follows the client the editor shows.</summary>
public class EngineClientSecretVM : BaseVM
{
    public EngineClientSecretVM(EngineClientEditVM parentVM)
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
