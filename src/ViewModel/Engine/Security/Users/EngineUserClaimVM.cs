using ElviLor.Web.ViewModel.Base;

namespace ElviLor.Web.ViewModel.Engine.Security.Users;

/// <summary>The claims panel of the user editor: it follows the account the editor shows.</summary>
public class EngineUserClaimVM : BaseVM
{
    public EngineUserClaimVM(EngineUserEditVM parentVM)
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
