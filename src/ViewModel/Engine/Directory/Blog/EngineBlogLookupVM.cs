/*
 * Unpaged blog list for lookups. It reads the same directory blog repository as the paged list,
 * resolved again from the default manager on each GetContext call. It differs only in setting
 * IsPaged to false, so every matching blog is returned in one set.
 */
#region Using Directives


using ElviLor.Abstractions.Managers;
using ElviLor.Managers.Engine;

#endregion

namespace ElviLor.Web.ViewModel.Engine.Directory.Blog
{
    public class EngineBlogLookupVM
        : EngineDirectoryListVM<Data.Directory.Entities.IBlog>
    {
        #region Constructors and Destructors

        public EngineBlogLookupVM()
        {
            IsPaged = false;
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
