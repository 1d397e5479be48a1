using ElviLor.Data.Identity;
using ElviLor.Identity.Entities;

namespace ElviLor.Web.ViewModel.Engine.Security.Roles;

/// <summary>The claims panel of the role editor: the claims (type, value) of the role the editor shows.</summary>
public class EngineRoleClaimVM : IdentityRecordPanelVM<EngineRoleClaimGridVM, EngineRoleClaimEditVM, CarbonRoleClaim>
{
    public EngineRoleClaimVM(EngineRoleEditVM parentVM)
    {
    }

    protected override IRepository<CarbonRoleClaim> Records(IIdentityDbContext context) => context.RoleClaimRepository;
}

public class EngineRoleClaimGridVM : IdentityRecordGridVM<CarbonRoleClaim>
{
}

public class EngineRoleClaimEditVM : IdentityClaimEditVM<EngineRoleClaimEditVM, CarbonRoleClaim>
{
}
