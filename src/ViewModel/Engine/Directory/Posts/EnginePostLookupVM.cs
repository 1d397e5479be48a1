/*
 * Lists every post without paging for pick lists, reading from the post repository of the
 * directory feature's context. It shares its source with EnginePostListVM and differs only in
 * leaving paging off.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;

namespace ElviLor.Web.ViewModel.Engine.Directory.Posts
{
    public class EnginePostLookupVM : EngineDirectoryListVM<IPost>
    {
        public EnginePostLookupVM()
        {
            IsPaged = false;
            IsLoaded = true;
        }

        public override IDirectoryRepository<IPost> GetContext() => ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>
            .GetManager()
            .GetFeature<IDirectoryCarbonFeature>()
            .GetContext()
            .PostRepository;

    }
}
