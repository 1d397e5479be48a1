using ElviLor.Data.Identity;
using ElviLor.Identity.Entities.Api;

namespace ElviLor.Web.ViewModel.Engine.Security.ApiResources;

/// <summary>The secrets panel of the API resource editor: the secrets (description, hashed value, expiration) of the resource the editor shows.</summary>
public class EngineApiResourceSecretVM : IdentityRecordPanelVM<EngineApiResourceSecretGridVM, EngineApiResourceSecretEditVM, CarbonApiSecret>
{
    public EngineApiResourceSecretVM(EngineApiResourceEditVM parentVM)
    {
        // The editor's copy of the resource holds its secrets as they were read. It is read again, so
        // saving or deleting the resource does not write back secrets changed here since.
        OnStored += () => parentVM.Entity = parentVM.GetEntity(SelectedGuid) ?? parentVM.Entity;
    }

    protected override IRepository<CarbonApiSecret> Records(IIdentityDbContext context) => context.ApiSecretRepository;
}

public class EngineApiResourceSecretGridVM : IdentityRecordGridVM<CarbonApiSecret>
{
}

public class EngineApiResourceSecretEditVM : IdentitySecretEditVM<EngineApiResourceSecretEditVM, CarbonApiSecret>
{
}
