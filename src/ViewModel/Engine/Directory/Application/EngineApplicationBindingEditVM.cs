/*
 * Edit model for one host binding of an application, whose three strings live in the base class's
 * property store through Get and Set. SetupVM fills them from Entity, or with null when there is
 * no entity. Write copies them back, with the ApplicationGuid, onto the entity it is given, and
 * Repository names the context's binding repository.
 */
using ElviLor.Data.Directory;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Web.ViewModel.Engine.Directory.Application;

/// <summary>Edits a host binding of an application.</summary>
public class EngineApplicationBindingEditVM : EngineApplicationPartEditVM<EngineApplicationBindingEditVM, IApplicationHostBinding>
{
    public string IPV4Address
    {
        get => Get<string>();
        set => Set(value);
    }

    public string IPV6Address
    {
        get => Get<string>();
        set => Set(value);
    }

    public string Type
    {
        get => Get<string>();
        set => Set(value);
    }

    protected override string PartName => "Binding";

    protected override IRepository<IApplicationHostBinding> Repository(IDirectoryDbContext context) => context.ApplicationHostBindingRepository;

    public override void SetupVM()
    {
        IPV4Address = Entity is null ? default : Entity.IPV4Address;
        IPV6Address = Entity is null ? default : Entity.IPV6Address;
        Type = Entity is null ? default : Entity.Type;
    }

    protected override void Write(IApplicationHostBinding entity)
    {
        entity.ApplicationGuid = ApplicationGuid;
        entity.IPV4Address = IPV4Address;
        entity.IPV6Address = IPV6Address;
        entity.Type = Type;
    }
}
