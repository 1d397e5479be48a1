/*
 * Lists message channels for lookup, reading them from the same message channel repository the
 * grid uses.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Data.Entities;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;

namespace ElviLor.Web.ViewModel.Engine.Directory.MessageChannel
{
	/// <summary>
	/// Message channel lookup view model.
	/// </summary>
	public class EngineMessageChannelLookupVM : EngineDirectoryListVM<IMessageChannel>
	{

		#region Constructors

		/// <summary>
		/// Paging is turned off for the lookup, and the view model is marked loaded at once without
		/// a fetch in the constructor.
		/// </summary>
		public EngineMessageChannelLookupVM()
        {
            IsPaged = false;
            IsLoaded = true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the context.
        /// </summary>
        /// <returns>The context.</returns>
        public override IDirectoryRepository<IMessageChannel> GetContext()
        {
            // Resolved anew on each call.
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().MessageChannelRepository;
        }


        #endregion
    }
}
