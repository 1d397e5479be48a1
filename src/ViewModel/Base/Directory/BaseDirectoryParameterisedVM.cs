/*
 * Serves as the base for view models that edit directory components, built with the context from
 * the directory feature of the carbon manager. It mirrors an IDirectoryEntity's version, audit,
 * tenant and source fields into view-model state. InitVM seeds the tenant from the signed-in user
 * and the source from the first source record. SetupVM loads these fields from the entity, or sets
 * defaults for a new record, then applies the same tenant and source fallbacks. UpdateEntity
 * writes tenant and source back, falls back again when they are empty, and refreshes TenantName.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Abstractions.Utils;
using ElviLor.Data.Directory.Entities.Base;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Managers.User;
using ElviLor.Web.ViewModel.Attributes.Edit;
using DateTimeExtensions = ElviLor.Identity.Extensions.DateTimeExtensions;

namespace ElviLor.Web.ViewModel.Base.Directory
{
    public abstract class BaseDirectoryParameterisedVM<TViewModel, TEntity> :
        ParameterisedEntityVM<TViewModel, TEntity> where TViewModel : BaseVM
        where TEntity : IDirectoryComponent
    {
        /// <summary>
        /// Passes the directory feature's context to the base as its third argument. The id may be
        /// null, as it is when the entity-only constructor chains here.
        /// </summary>
        protected BaseDirectoryParameterisedVM(string id, TEntity entity) : base(id, entity,
            BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext())
        {
        }

        protected BaseDirectoryParameterisedVM(TEntity entity) : this(null, entity)
        {
        }        
        
        public long Version
        {
            get => Get<long>();
            set => Set(value);
        }

        public DateTime VersionStartDate
        {
            // Stored (UTC) values are shown in the user's time; a time set without a zone is the
            // user's already and is shown as given.
            get => Get<DateTime>().ToUserDateTime();
            set => Set(value);
        }

        public DateTime? VersionEndDate
        {
            get => Get<DateTime?>().ToUserDateTime();
            set => Set(value);
        }
        
        public DateTime CreatedDate
        {
            get => Get<DateTime>().ToUserDateTime();
            set => Set(value);
        }

        public string? CreatedBy
        {
            get => Get<string?>();
            set => Set(value);
        }

        public string? CreatedIpAddress
        {
            get => Get<string?>();
            set => Set(value);
        }
        
        public DateTime UpdatedDate
        {
            get => Get<DateTime>().ToUserDateTime();
            set => Set(value);
        }

        public string? UpdatedBy
        {
            get => Get<string?>();
            set => Set(value);
        }

        public string? UpdatedIpAddress
        {
            get => Get<string?>();
            set => Set(value);
        }

        /// <summary>
        /// Runs the base initialisation first, then seeds tenant and source. SetupVM replaces both
        /// whenever it loads an IDirectoryEntity or finds no entity.
        /// </summary>
        public override void InitVM()
        {
            base.InitVM();
            // With no signed-in account, the tenant starts as the empty Guid.
            TenantGuid = BaseManager<IUserManagerAdapter, UserManagerAdapter>.GetManager().UserAccount?.TenantGuid ?? GuidString.Empty;
            var source = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                    .GetFeature<IDirectoryCarbonFeature>().GetContext().SourceRepository
                .FirstOrDefault();
            // With no source in the repository the record starts without one.
            SourceGuid = source?.Guid ?? GuidString.Empty;
        }

        public string? TenantName
        {
            get => Get<string?>();
            set => Set(value);
        }

        public GuidString TenantGuid
        {
            get => Get<GuidString>();
            set => Set(value);
        }

        public GuidString SourceGuid
        {
            get => Get<GuidString>();
            set => Set(value);
        }

        /// <summary>
        /// Calls the base update first. Tenant and source are copied onto the entity only when it
        /// is an IDirectoryEntity; any other component gets only the base update.
        /// </summary>
        public override void UpdateEntity()
        {
            base.UpdateEntity();

            if (Entity is IDirectoryEntity entity)
            {
                entity.TenantGuid = this.TenantGuid;
                entity.SourceGuid = this.SourceGuid;

                // An empty tenant falls back to the current user's tenant, and stays empty when
                // there is no account. This fallback is written to the entity only, so the view
                // model's TenantGuid keeps its empty value.
                if (entity.TenantGuid.IsEmpty)
                {
                    if (BaseManager<IUserManagerAdapter, UserManagerAdapter>.GetManager()?.UserAccount != null)
                    {
                        entity.TenantGuid = BaseManager<IUserManagerAdapter, UserManagerAdapter>.GetManager().UserAccount!.TenantGuid;
                    }
                }

                // Looks up TenantName from the tenant the entity finally holds, so the name is
                // null whenever Find returns nothing for that Guid.
                TenantName = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                        .GetFeature<IDirectoryCarbonFeature>().GetContext().TenantRepository.Find(entity.TenantGuid)
                    ?.Name;

                // Like the tenant fallback, the first source record goes onto the entity only and
                // not into SourceGuid.
                if (entity.SourceGuid.IsEmpty)
                {
                    var source = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                            .GetFeature<IDirectoryCarbonFeature>().GetContext().SourceRepository
                        .FirstOrDefault();
                    entity.SourceGuid = source?.Guid ?? GuidString.Empty;
                }
            }
        }

        /// <summary>
        /// Loads fields from an existing entity, or sets audit defaults for a new one, then gives a
        /// record without a tenant the current user's, and one without a source the default source.
        /// </summary>
        public override void SetupVM()
        {
            base.SetupVM();
            
            // When the entity is not an IDirectoryEntity, the audit fields keep their current
            // values, but the tenant and source fallbacks below still run.
            if (Entity != null)
            {
                if (Entity is IDirectoryEntity entity)
                {

                        this.Version = entity.Version;
                        this.VersionStartDate = entity.VersionStartDate;
                        this.VersionEndDate = entity.VersionEndDate;
                        this.TenantGuid = entity.TenantGuid;
                        this.SourceGuid = entity.SourceGuid;
                        this.CreatedBy = entity.CreatedBy;
                        this.CreatedDate = entity.CreatedDate;
                        this.CreatedIpAddress = entity.CreatedIpAddress;
                        this.UpdatedBy = entity.UpdatedBy;
                        this.UpdatedDate = entity.UpdatedDate;
                        this.UpdatedIpAddress = entity.UpdatedIpAddress;

                }
            }
            else
            {
                // A new record starts at version zero, with both audit times set to the current
                // UTC time and no tenant or source. The steps below then fill tenant and source.
                this.Version = 0;
                this.CreatedBy = null;
                this.CreatedDate = SystemClock.UtcNow;
                this.UpdatedBy = null;
                this.UpdatedDate = SystemClock.UtcNow;
                this.TenantGuid = GuidString.Empty;
                this.SourceGuid = GuidString.Empty;
            }

            // Runs for both branches. For example, a new record with a signed-in user gets that
            // user's tenant, and without an account TenantGuid stays empty before the Find below.
            var account = BaseManager<IUserManagerAdapter, UserManagerAdapter>.GetManager().UserAccount;
            if (account != null && TenantGuid.IsEmpty)
            {
                TenantGuid = account.TenantGuid;
            }

            TenantName = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                    .GetFeature<IDirectoryCarbonFeature>().GetContext().TenantRepository.Find(this.TenantGuid)?.Name;
            if (SourceGuid.IsEmpty)
            {
                var source = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                        .GetFeature<IDirectoryCarbonFeature>().GetContext().SourceRepository
                    .FirstOrDefault();
                SourceGuid = source?.Guid ?? GuidString.Empty;
            }
        }

        /// <summary>
        /// The attributes describe a Save submit command at order zero, with the primary button
        /// class and a disable setting that names IsSaving.
        /// </summary>
        [EditCommand(
            order: 0, 
            text: "Save", 
            name: "Save", 
            CommandType = CommandType.Submit, 
            ButtonClass = "btn-primary")]
        [EditFieldConfig("disable", "IsSaving")]
        public bool SaveCommand { get; set; } = default!;

       /// <summary>
       /// Returns true when the repository holds any record whose Guid differs from this view
       /// model's Guid, whatever its other fields are.
       /// </summary>
       public virtual bool DuplicateExists<TDupEntity>(IRepository<TDupEntity> repository) where TDupEntity : class
       {
            return repository.FirstOrDefault(x => (x as IEntity).Guid != this.Guid) != null;
        }
    }
}
