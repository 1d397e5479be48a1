/*
 * Edit model for an application's IP filter, holding the white and black lists as plain strings in
 * the base property store. SetupVM loads both from Entity, or null when there is none; Write sets
 * them and ApplicationGuid on the entity passed in, which comes from the IP filter repository.
 */
using ElviLor.Data.Directory;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Web.ViewModel.Engine.Directory.Application;

/// <summary>Edits a IP filter of an application.</summary>
public class EngineApplicationFiltersEditVM : EngineApplicationPartEditVM<EngineApplicationFiltersEditVM, IApplicationIPFilter>
{
    public string Whitelist
    {
        get => Get<string>();
        set => Set(value);
    }

    public string Blacklist
    {
        get => Get<string>();
        set => Set(value);
    }

    protected override string PartName => "IP filter";

    protected override IRepository<IApplicationIPFilter> Repository(IDirectoryDbContext context) => context.ApplicationIPFilterRepository;

    public override void SetupVM()
    {
        Whitelist = Entity is null ? default : Entity.Whitelist;
        Blacklist = Entity is null ? default : Entity.Blacklist;
    }

    protected override void Write(IApplicationIPFilter entity)
    {
        entity.ApplicationGuid = ApplicationGuid;
        entity.Whitelist = Whitelist;
        entity.Blacklist = Blacklist;
    }
}
