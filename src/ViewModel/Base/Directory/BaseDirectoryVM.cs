/*
 * Serves as the base for editable directory view models whose entity is an IDirectoryEntity.
 * Source and tenant are held as Guid strings for the edit form, together with a sorted source list
 * for the select box and a disabled tenant-name field. SetupVM resolves the entity's source and
 * tenant through static caches backed by the directory feature's repositories. UpdateEntity parses
 * the chosen strings back into Guids on the entity.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Entities.Base;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.ViewModel.Attributes.Edit;
using ElviLor.Web.ViewModel.Enums;
using DateTimeExtensions = ElviLor.Identity.Extensions.DateTimeExtensions;

namespace ElviLor.Web.ViewModel.Base.Directory
{
    public abstract class BaseDirectoryVM<TViewModel, TEntity> :
        EditableEntityVM<TViewModel, TEntity>
        where TViewModel : BaseVM
        where TEntity : IDirectoryEntity
    {
        public BaseDirectoryVM()
        {
        }

        public BaseDirectoryVM(string id) : base(id)
        {
        }

        protected BaseDirectoryVM(TEntity entity) : base(entity)
        {
        }

        protected BaseDirectoryVM(string? id, TEntity entity) : base(id, entity)
        {
        }

        /// <summary>
        /// Holds the chosen source's Guid as a string. The select box takes its options from
        /// Sources, showing each pair's Value and submitting its Key.
        /// </summary>
        [EditField(
            order: 4, 
            label: "Source", 
            type: FieldType.Select,
            Required = true)]
        [EditFieldConfig("data", "Sources")]
        [EditFieldConfig("dataTextField", "'Value'")]
        [EditFieldConfig("dataValueField", "'Key'")]
        public string? Source
        {
            get => Get<string?>();
            set => Set(value);
        }

        public long Version
        {
            get => Get<long>();
            set => Set(value);
        }

        public DateTime VersionStartDate
        {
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
        
        public string? SourceName
        {
            get => Get<string?>();
            set => Set(value);
        }

        /// <summary>
        /// Each read queries the source repository again, and returns Guid and name pairs sorted by
        /// name.
        /// </summary>
        public List<KeyValuePair<GuidString, string>> Sources
        {
            get
            {
                return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                        .GetFeature<IDirectoryCarbonFeature>().GetContext().SourceRepository
                    .ToList()
                    .Select(x => new KeyValuePair<GuidString, string>(x.Guid, x.Name))
                    .OrderBy(x => x.Value)
                    .ToList();
            }
        }

        /// <summary>
        /// Holds the tenant's Guid as a string. SetupVM fills it, and UpdateEntity writes it back.
        /// </summary>
        public string? Tenant
        {
            get => Get<string?>();
            set => Set(value);
        }
        
        /// <summary>
        /// Shown as a text input with the disable setting, so it displays the tenant's name rather
        /// than taking input.
        /// </summary>
        [EditField(
            order: 5, 
            label: "Tenant", 
            type: FieldType.TextInput)]
        [EditFieldConfig("disable", "1")]
        public string? TenantName
        {
            get => Get<string?>();
            set => Set(value);
        }

        /// <summary>
        /// Static, so one cache per closed generic type is shared by all requests. Entries are
        /// never evicted; SetupVM reads and fills both caches under a lock.
        /// </summary>
        private static Dictionary<GuidString, ITenant>? s_tenantCache;
        private static readonly object s_cacheLock = new object();

        /// <summary>
        /// Created on first access.
        /// </summary>
        public static Dictionary<GuidString, ITenant> TenantCache
        {
            get => (s_tenantCache ??= new Dictionary<GuidString, ITenant>());
        }

        private static Dictionary<GuidString, ISource>? s_sourceCache;

        public static Dictionary<GuidString, ISource> SourceCache
        {
            get => (s_sourceCache ??= new Dictionary<GuidString, ISource>());
        }

        [EditCommand(
            order: 0, 
            text: "Save", 
            name: "Save", 
            CommandType = CommandType.Submit, 
            ButtonClass = "btn-primary")]
        [EditFieldConfig("disable", "IsSaving")]
        public bool SaveCommand { get; set; } = default!;

        /// <summary>
        /// Fills the source and tenant fields from the entity, taking each record from the cache
        /// when present and from its repository otherwise.
        /// </summary>
        public void SetupVM(IDirectoryEntity entity)
        {
            ISource? source;
            lock (s_cacheLock)
            {
                // On a cache miss, Find may return null. A null is not cached, so an unknown Guid
                // is looked up again on every call.
                source = SourceCache.ContainsKey(entity.SourceGuid) ? SourceCache[entity.SourceGuid]! : BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                    .GetFeature<IDirectoryCarbonFeature>().GetContext().SourceRepository.Find(entity.SourceGuid)!;
                if (source != null && SourceCache.ContainsKey(source.Guid) == false)
                {
                    SourceCache.Add(source.Guid, source);
                }
            }

            // When the source is not found, SourceName is null.
            SourceName = source?.Name;

            // An empty Guid becomes a null Source, so the select box shows no choice.
            Source = entity.SourceGuid.IsEmpty ? null : entity.SourceGuid.ToString();
            
            ITenant? tenant;
            lock (s_cacheLock)
            {
                // Tenant lookup follows the same cache-then-repository steps as the source above,
                // under the same lock.
                tenant = TenantCache.ContainsKey(entity.TenantGuid) ? TenantCache[entity.TenantGuid]! : BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                    .GetFeature<IDirectoryCarbonFeature>().GetContext().TenantRepository.Find(entity.TenantGuid)!;
                if (tenant != null && TenantCache.ContainsKey(tenant.Guid) == false)
                {
                    TenantCache.Add(tenant.Guid, tenant);
                }
            }

            TenantName = tenant?.Name;

            // An empty tenant Guid becomes null, which UpdateEntity later turns back into a
            // GuidString built from null.
            Tenant = entity.TenantGuid.IsEmpty ? null : entity.TenantGuid.ToString();
        }

        /// <summary>
        /// Runs the base setup first. Source and tenant are resolved only when an entity is
        /// present.
        /// </summary>
        public override void SetupVM()
        {
            base.SetupVM();
            if (Entity != null)
                SetupVM(Entity);
        }

        /// <summary>
        /// Writes the chosen source and the tenant back to the entity; an empty choice gives the
        /// empty Guid.
        /// </summary>
        public override void UpdateEntity()
        {
            base.UpdateEntity();
            if (Entity != null)
            {
                Entity.SourceGuid = new GuidString(Source);
                Entity.TenantGuid = new GuidString(Tenant);
            }
        }

        /// <summary>
        /// True when another record has the name of this one's entity.
        /// </summary>
        public virtual bool DuplicateExists<TDupEntity>(IRepository<TDupEntity> repository) where TDupEntity : class
        {
            // The Name comparison uses null-conditional casts. A record with a null Name matches
            // when this entity's Name is null, or when there is no entity at all.
            return repository.FirstOrDefault(x => (x as IEntity).Guid != this.Guid && (x as INamed)?.Name == (Entity as INamed)?.Name) != null;
        }
    }
}
