/*
 * Unpaged list of queues whose data comes from QueueRepository in the directory feature's context.
 * It is marked loaded as soon as it is constructed.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;

namespace ElviLor.Web.ViewModel.Engine.Directory.Queue
{
    public class EngineQueueLookupVM : EngineDirectoryListVM<IQueue>
    {
        public EngineQueueLookupVM()
        {
            // Set in the constructor, before any data is requested, so the list works unpaged from
            // the start.
            IsPaged = false;
            IsLoaded = true;
        }

        public override IDirectoryRepository<IQueue> GetContext()
        {
            return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().QueueRepository;
        }
    }
}
