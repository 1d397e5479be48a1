/*
 * Supplies an unpaged list of applications for lookups, drawn from the same application repository
 * that the application grid uses.
 */
using ElviLor.Abstractions.Database;
using ElviLor.Data.Common.Middleware;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
namespace ElviLor.Web.ViewModel.Engine.Directory.Application
{
    public class EngineApplicationLookupVM : EngineDirectoryListVM<IApplication>
    {
        public EngineApplicationLookupVM()
        { 
            // Paging is switched off, and IsLoaded is set during construction rather than after a
            // load.
            IsPaged = false;
            IsLoaded = true;
        }

        public override IDirectoryRepository<IApplication> GetContext()
            => ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().ApplicationRepository;

    }
}
