/*
 * Grid view model for topics: the base EngineDirectoryGridVM handles listing with TopicDTO rows,
 * and this class only supplies the directory context's TopicRepository as its source and marks
 * itself loaded.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;

namespace ElviLor.Web.ViewModel.Engine.Directory.Topic;

public class EngineTopicGridVM : EngineDirectoryGridVM<Models.Entities.TopicDTO, ITopic>
{
    #region Constructors

    public EngineTopicGridVM()
    {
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
