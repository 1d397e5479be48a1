/*
 * Unpaged publisher lookup list read from the publisher repository and marked loaded as soon as it
 * is built.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;

namespace ElviLor.Web.ViewModel.Engine.Directory.Publisher
{
	public class EnginePublisherLookupVM : EngineDirectoryListVM<IPublisher>
	{
		public EnginePublisherLookupVM()
		{
			this.IsPaged = false;
			this.IsLoaded = true;
		}

		public override IDirectoryRepository<IPublisher> GetContext()
		{
			return CurrentContext.PublisherRepository;
		}
	}
}
