/*
 * Lookup list of subscribers built on the generic directory list, which takes its entries from the
 * subscriber repository of the directory feature.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Models;
using ElviLor.Web.Models.Entities;
using ElviLor.Web.ViewModel.Base.Directory;
using ElviLor.Web.ViewModel.Base.List;

namespace ElviLor.Web.ViewModel.Engine.Directory.Subscriber
{
    public class EngineSubscriberLookupVM : EngineDirectoryListVM<ISubscriber>
    {
        public EngineSubscriberLookupVM() : base()
        {
            // Paging is turned off so the lookup holds every subscriber, and the list counts as
            // loaded from construction.
            IsPaged = false;
            IsLoaded = true;

        }

        public override IDirectoryRepository<ISubscriber> GetContext() => ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager()
                    .GetFeature<IDirectoryCarbonFeature>().GetContext().SubscriberRepository;
    }
}
