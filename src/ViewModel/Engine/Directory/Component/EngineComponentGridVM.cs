/*
 * Grid view model showing components as ComponentDTO rows. The constructor marks it loaded at
 * once, and GetContext gives the base grid the component repository of the directory feature
 * context to read from.
 */
namespace ElviLor.Web.ViewModel.Engine.Directory.Component
{
    using ElviLor.Abstractions.Managers;
    using ElviLor.Data.Directory.Entities;
    using ElviLor.Data.Directory.Services.Base;
    using ElviLor.Features.Directory;
    using ElviLor.Managers.Engine;
    using ElviLor.Web.Models.Entities;

    public class EngineComponentGridVM : EngineDirectoryGridVM<ComponentDTO, IComponent>
	{
		public EngineComponentGridVM() : base() 
		{

            IsLoaded = true;

        }

		public override IDirectoryRepository<IComponent> GetContext()
		{
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().ComponentRepository;
        }
	}
}
