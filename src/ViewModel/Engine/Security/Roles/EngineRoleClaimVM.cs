using ElviLor.Web.ViewModel.Base;

namespace ElviLor.Web.ViewModel.Engine.Security.Roles;

/// <summary>The claims panel of the role editor: it follows the role the editor shows.</summary>
public class EngineRoleClaimVM : BaseVM
{
    public EngineRoleClaimVM(EngineRoleEditVM parentVM)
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
