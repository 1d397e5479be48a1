using ElviLor.Data.Identity;
using ElviLor.Identity.Entities;

namespace ElviLor.Web.ViewModel.Engine.Security.Users;

/// <summary>The claims panel of the user editor: the claims (type, value) of the account the editor shows.</summary>
public class EngineUserClaimVM : IdentityRecordPanelVM<EngineUserClaimGridVM, EngineUserClaimEditVM, CarbonUserClaim>
{
    public EngineUserClaimVM(EngineUserEditVM parentVM)
    {
    }

    protected override IRepository<CarbonUserClaim> Records(IIdentityDbContext context) => context.UserClaimRepository;
}

public class EngineUserClaimGridVM : IdentityRecordGridVM<CarbonUserClaim>
{
}

public class EngineUserClaimEditVM : IdentityClaimEditVM<EngineUserClaimEditVM, CarbonUserClaim>
{
}
