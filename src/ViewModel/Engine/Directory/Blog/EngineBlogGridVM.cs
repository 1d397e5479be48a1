/*
 * Supplies the blog grid with its data source: GetContext resolves the directory feature's blog
 * repository through the default manager each time it is called. The generic grid base is
 * parameterized with BlogDTO and the blog entity type. The constructor marks the grid as loaded
 * straight away.
 */
#region Using Directives


using ElviLor.Abstractions.Managers;
using ElviLor.Managers.Engine;
using ElviLor.Web.Models.Entities;

#endregion

namespace ElviLor.Web.ViewModel.Engine.Directory.Blog
{
    public class EngineBlogGridVM : EngineDirectoryGridVM<BlogDTO, Data.Directory.Entities.IBlog>
    {
        #region Constructors and Destructors

        public EngineBlogGridVM()
        {
            IsLoaded = true;
        }

        #endregion

        #region Public Methods and Operators

        public override Data.Directory.Services.Base.IDirectoryRepository<Data.Directory.Entities.IBlog> GetContext()
        {
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                           .GetFeature<Features.Directory.IDirectoryCarbonFeature>()
                           .GetContext()
                           .BlogRepository;
        }

        #endregion
    }
}
