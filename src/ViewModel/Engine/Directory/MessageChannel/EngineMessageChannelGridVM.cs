/*
 * Binds the generic directory grid to message channels, shown as MessageChannelDTO rows read from
 * the directory context's message channel repository; the constructor marks it loaded without
 * fetching anything.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Data.Entities;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Models.Entities;
using ElviLor.Web.ViewModel.Base;

namespace ElviLor.Web.ViewModel.Engine.Directory.MessageChannel
{
    public class EngineMessageChannelGridVM : EngineDirectoryGridVM<MessageChannelDTO, IMessageChannel>
    {
        public EngineMessageChannelGridVM() : base() { IsLoaded = true; }

        /// <summary>
        /// A repository is resolved on every call.
        /// </summary>
        public override IDirectoryRepository<IMessageChannel> GetContext()
        {
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().MessageChannelRepository;
        }
    }
}
