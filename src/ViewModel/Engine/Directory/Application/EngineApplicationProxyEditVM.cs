/*
 * Edit model for an application's reverse-proxy route, a Route and ReverseRoute pair kept in the
 * base property store. SetupVM takes both from Entity, or null without one, and Write puts them
 * with ApplicationGuid onto the given entity. The context's proxy repository serves this part,
 * named Proxy route.
 */
using ElviLor.Data.Directory;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Web.ViewModel.Engine.Directory.Application;

/// <summary>Edits a reverse-proxy route of an application.</summary>
public class EngineApplicationProxyEditVM : EngineApplicationPartEditVM<EngineApplicationProxyEditVM, IApplicationProxy>
{
    public string Route
    {
        get => Get<string>();
        set => Set(value);
    }

    public string ReverseRoute
    {
        get => Get<string>();
        set => Set(value);
    }

    protected override string PartName => "Proxy route";

    protected override IRepository<IApplicationProxy> Repository(IDirectoryDbContext context) => context.ApplicationProxyRepository;

    public override void SetupVM()
    {
        Route = Entity is null ? default : Entity.Route;
        ReverseRoute = Entity is null ? default : Entity.ReverseRoute;
    }

    protected override void Write(IApplicationProxy entity)
    {
        entity.ApplicationGuid = ApplicationGuid;
        entity.Route = Route;
        entity.ReverseRoute = ReverseRoute;
    }
}
