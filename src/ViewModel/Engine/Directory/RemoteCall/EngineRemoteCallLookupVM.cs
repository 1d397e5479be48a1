/*
 * Unpaged list of remote calls backed by RemoteCallRepository from the directory feature's
 * context. It is flagged as loaded in its constructor.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;

namespace ElviLor.Web.ViewModel.Engine.Directory.RemoteCall
{
    public class EngineRemoteCallLookupVM : EngineDirectoryListVM<IRemoteCall>
    {
        public EngineRemoteCallLookupVM()
        {
            // Paging is switched off in the constructor, before any load, so the whole list is
            // handled as one set.
            IsPaged = false;
            IsLoaded = true;
        }

        public override IDirectoryRepository<IRemoteCall> GetContext()
        {
            return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().RemoteCallRepository;
        }
    }
}
