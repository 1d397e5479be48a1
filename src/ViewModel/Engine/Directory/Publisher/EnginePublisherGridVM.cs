/*
 * Publisher grid whose rows come from the publisher repository as PublisherDTO items, marked
 * loaded as soon as it is built.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Web.Models.Entities;

namespace ElviLor.Web.ViewModel.Engine.Directory.Publisher
{
	public class EnginePublisherGridVM : EngineDirectoryGridVM<PublisherDTO, IPublisher>
	{
		public EnginePublisherGridVM()
		{
			this.IsLoaded = true;
		}

		public override IDirectoryRepository<IPublisher> GetContext()
		{
			return CurrentContext.PublisherRepository;
		}
	}
}
