/*
 * Lists IStorage entities for lookup by pointing the directory list base at the storage
 * repository, with paging switched off and the list marked as loaded when it is constructed.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.ViewModel.Interfaces.Base;

namespace ElviLor.Web.ViewModel.Engine.Storage
{
    /// <summary>
    /// ViewModel for a collection of <see cref="IStorage"/> items.
    /// </summary>
    public class EngineStorageLookupVM : EngineDirectoryListVM<IStorage>
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public EngineStorageLookupVM() : base()
        {
            IsPaged = false;
            IsLoaded = true;
        }

        /// <summary>
        /// The repository is looked up again through the manager's directory feature on every call
        /// rather than being cached in a field.
        /// </summary>
        public override IDirectoryRepository<IStorage> GetContext() => BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().StorageRepository;
    }
}
