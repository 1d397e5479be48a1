/*
 * Supplies the post grid with rows of PostDTO by pointing the generic directory grid at the post
 * repository of the directory feature's context. Paging, sorting and row mapping come from
 * EngineDirectoryGridVM, and the constructor marks the grid loaded.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Models.Entities;
using ElviLor.Web.ViewModel.Engine.Directory;

namespace ElviLor.Web.ViewModel.Engine.Directory.Posts
{
    public class EnginePostGridVM : EngineDirectoryGridVM<PostDTO, IPost>
    {
        public EnginePostGridVM()
        {
            IsLoaded = true;
        }

        public override IDirectoryRepository<IPost> GetContext() => ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>
            .GetManager()
            .GetFeature<IDirectoryCarbonFeature>()
            .GetContext()
            .PostRepository;

    }
}
