/*
 * Lists posts page by page by pointing the generic directory list at the post repository of the
 * directory feature's context. It differs from EnginePostLookupVM only in turning paging on.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;

namespace ElviLor.Web.ViewModel.Engine.Directory.Posts
{
    public class EnginePostListVM : EngineDirectoryListVM<IPost>
    {
        public EnginePostListVM()
        {
            IsPaged = true;
            IsLoaded = true;
        }

        public override IDirectoryRepository<IPost> GetContext() => ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>
            .GetManager()
            .GetFeature<IDirectoryCarbonFeature>()
            .GetContext()
            .PostRepository;

    }
}
