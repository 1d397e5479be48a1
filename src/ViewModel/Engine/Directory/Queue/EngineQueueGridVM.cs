/*
 * Grid view model that shows queues as QueueDTO rows. It marks itself loaded in the constructor
 * and uses QueueRepository from the directory feature's context as its data source.
 */
using ElviLor.Abstractions.Extensions;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Models.Entities;

namespace ElviLor.Web.ViewModel.Engine.Directory.Queue
{
    public class EngineQueueGridVM : EngineDirectoryGridVM<QueueDTO, IQueue>
    {
        public EngineQueueGridVM()
        {
            IsLoaded = true;
        }
        
        /// <summary>
        /// Resolves the repository through the manager chain on every call instead of caching it.
        /// </summary>
        public override IDirectoryRepository<IQueue> GetContext()
        {
            return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().QueueRepository;
        }
    }
}
