/*
 * Topic lookup list built on EngineDirectoryListVM: paging is turned off so every topic appears,
 * it counts as loaded from construction, and its records come from the directory context's
 * TopicRepository.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;

namespace ElviLor.Web.ViewModel.Engine.Directory.Topic
{
    public class EngineTopicLookupVM : EngineDirectoryListVM<ITopic>
    {
        #region Constructors

        public EngineTopicLookupVM()
        {
            IsPaged = false;
            IsLoaded = true;
        }

        #endregion Constructors

        #region Methods

        public override IDirectoryRepository<ITopic> GetContext()
        {
            return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<Features.Directory.IDirectoryCarbonFeature>().GetContext().TopicRepository;
        }

        #endregion Methods
    }
}
