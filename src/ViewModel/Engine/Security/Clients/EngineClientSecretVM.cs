using ElviLor.Data.Identity;
using ElviLor.Identity.Entities.Client;

namespace ElviLor.Web.ViewModel.Engine.Security.Clients;

/// <summary>The secrets panel of the client editor: the secrets (description, hashed value, expiration) of the client the editor shows.</summary>
public class EngineClientSecretVM : IdentityRecordPanelVM<EngineClientSecretGridVM, EngineClientSecretEditVM, CarbonClientSecret>
{
    public EngineClientSecretVM(EngineClientEditVM parentVM)
    {
        // The editor's copy of the client holds its secrets as they were read. It is read again, so
        // saving or deleting the client does not write back secrets changed here since.
        OnStored += () => parentVM.Entity = parentVM.GetEntity(SelectedGuid) ?? parentVM.Entity;
    }

    protected override IRepository<CarbonClientSecret> Records(IIdentityDbContext context) => context.ClientSecretRepository;
}

public class EngineClientSecretGridVM : IdentityRecordGridVM<CarbonClientSecret>
{
}

public class EngineClientSecretEditVM : IdentitySecretEditVM<EngineClientSecretEditVM, CarbonClientSecret>
{
}
