/*
 * Grid view model listing remote calls as RemoteCallDTO rows. It is marked loaded on construction
 * and takes its data from RemoteCallRepository in the directory feature's context.
 */
using ElviLor.Abstractions.Extensions;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Models.Entities;

namespace ElviLor.Web.ViewModel.Engine.Directory.RemoteCall
{
    public class EngineRemoteCallGridVM : EngineDirectoryGridVM<RemoteCallDTO, IRemoteCall>
    {
        public EngineRemoteCallGridVM()
        {
            IsLoaded = true;
        }
        
        /// <summary>
        /// Looks up the repository through the manager and feature chain on each call; nothing is
        /// cached.
        /// </summary>
        public override IDirectoryRepository<IRemoteCall> GetContext()
        {
            return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().RemoteCallRepository;
        }
    }
}
