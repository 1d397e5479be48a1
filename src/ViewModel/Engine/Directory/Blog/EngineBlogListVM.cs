/*
 * Paged list of blogs backed by the directory feature's blog repository, which GetContext looks up
 * fresh from the default manager on every call. The constructor switches paging on and marks the
 * list as loaded, so it needs no further setup before use.
 */
#region Using Directives

using ElviLor.Abstractions.Managers;
using ElviLor.Managers.Engine;

#endregion

namespace ElviLor.Web.ViewModel.Engine.Directory.Blog
{
    public class EngineBlogListVM
        : EngineDirectoryListVM<Data.Directory.Entities.IBlog>
    {
        #region Constructors and Destructors

        public EngineBlogListVM()
        {
            IsPaged = true;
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
