/*
 * Gathers one repository per record kind behind a single context that is also a parameterised
 * database context and must be disposed. Callers reach each record kind through its property and
 * call SaveChanges on the context itself. Repositories come in three shapes: dedicated interfaces
 * for some kinds, IDirectoryRepository typed by entity for most directory components and entities,
 * and plain IRepository for account and reference data.
 */
using ElviLor.Abstractions;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using ElviLor.Data.Directory.Services.Base;

namespace ElviLor.Data.Directory;

/// <summary>One unit of work on the directory database, with a repository for each kind of record.</summary>
public interface IDirectoryDbContext : IParameterisedDatabaseContext, IDisposable
{
    /// <summary>
    /// The five application-related record kinds each use a dedicated repository interface rather
    /// than one of the generic shapes.
    /// </summary>
    IApplicationHostBindingRepository ApplicationHostBindingRepository { get; }

    IApplicationIPFilterRepository ApplicationIPFilterRepository { get; }

    IApplicationProxyRepository ApplicationProxyRepository { get; }

    IApplicationRepository ApplicationRepository { get; }

    IApplicationRewriteRepository ApplicationRewriteRepository { get; }

    /// <summary>
    /// Most component kinds, starting with blogs and calendars, use IDirectoryRepository typed by
    /// their entity interface, so one generic shape serves them all.
    /// </summary>
    IDirectoryRepository<IBlog> BlogRepository { get; }

    IDirectoryRepository<ICalendar> CalendarRepository { get; }

    IDirectoryRepository<ICertificate> CertificateRepository { get; }

    /// <summary>
    /// Client accounts use plain IRepository, matching IClientAccount deriving from IEntity rather
    /// than from a directory base type.
    /// </summary>
    IRepository<IClientAccount> ClientAccountRepository { get; }

    IDirectoryRepository<ICluster> ClusterRepository { get; }

    /// <summary>
    /// ComponentRepository has its own interface and no entity type argument, unlike the per-kind
    /// repositories around it.
    /// </summary>
    IComponentRepository ComponentRepository { get; }

    IDirectoryRepository<IContact> ContactRepository { get; }

    /// <summary>
    /// Country, culture and currency records are served by plain IRepository; Application and
    /// ClientAccount point at them through nullable guids.
    /// </summary>
    IRepository<ICountry> CountryRepository { get; }

    IRepository<ICulture> CultureRepository { get; }

    IRepository<ICurrency> CurrencyRepository { get; }

    /// <summary>
    /// Data hubs and data models have dedicated repositories, while data sources, data transforms
    /// and database connections use the generic directory shape.
    /// </summary>
    IDataHubRepository DataHubRepository { get; }

    IDataModelRepository DataModelRepository { get; }

    IDirectoryRepository<IDataSource> DataSourceRepository { get; }

    IDirectoryRepository<IDataTransform> DataTransformRepository { get; }

    IDirectoryRepository<IDatabaseConnection> DatabaseConnectionRepository { get; }

    IDirectoryRepository<IDevice> DeviceRepository { get; }

    IDirectoryRepository<IDocumentManagement> DocumentManagementRepository { get; }

    IDirectoryRepository<IDocument> DocumentRepository { get; }

    IDirectoryRepository<IEndpoint> EndpointRepository { get; }

    IDirectoryRepository<IEvent> EventRepository { get; }

    IDirectoryRepository<IFile> FileRepository { get; }

    IDirectoryRepository<IFileSystem> FileSystemRepository { get; }

    IDirectoryRepository<IHost> HostRepository { get; }

    IDirectoryRepository<IIdentityProvider> IdentityProviderRepository { get; }

    IDirectoryRepository<IIdentity> IdentityRepository { get; }

    /// <summary>
    /// Job history has its own repository while jobs use the generic one; each IJobHistory exposes
    /// its owning IJob as well as the job guid.
    /// </summary>
    IJobHistoryRepository JobHistoryRepository { get; }

    IDirectoryRepository<IJob> JobRepository { get; }

    /// <summary>
    /// Media collection items and message channel items get dedicated repositories, while their
    /// parent collections and channels use the generic shape.
    /// </summary>
    IMediaCollectionItemRepository MediaCollectionItemRepository { get; }

    IDirectoryRepository<IMediaCollection> MediaCollectionRepository { get; }

    IMessageChannelItemRepository MessageChannelItemRepository { get; }

    IDirectoryRepository<IMessageChannel> MessageChannelRepository { get; }

    IDirectoryRepository<IMicroService> MicroServiceRepository { get; }

    IDirectoryRepository<IOrganisationalUnit> OrganisationalUnitRepository { get; }

    IDirectoryRepository<IPackage> PackageRepository { get; }

    IDirectoryRepository<IPackageStore> PackageStoreRepository { get; }

    IDirectoryRepository<IPerson> PersonRepository { get; }

    IDirectoryRepository<IPosition> PositionRepository { get; }

    IDirectoryRepository<IPost> PostRepository { get; }

    IDirectoryRepository<IPublisher> PublisherRepository { get; }

    IDirectoryRepository<IQuery> QueryRepository { get; }

    IDirectoryRepository<IQueue> QueueRepository { get; }

    IDirectoryRepository<IRemoteCall> RemoteCallRepository { get; }

    IDirectoryRepository<IReport> ReportRepository { get; }

    IDirectoryRepository<ISecurityGroup> SecurityGroupRepository { get; }

    /// <summary>
    /// Solutions and solution items both have dedicated repositories; ISolutionItem links each item
    /// to its solution by SolutionGuid.
    /// </summary>
    ISolutionItemRepository SolutionItemRepository { get; }

    ISolutionRepository SolutionRepository { get; }

    /// <summary>
    /// Sources, tenants and time zones are served by plain IRepository; ClientAccount holds a
    /// SourceGuid and a nullable TimezoneGuid.
    /// </summary>
    IRepository<ISource> SourceRepository { get; }

    IDirectoryRepository<IStorage> StorageRepository { get; }

    IDirectoryRepository<ISubscriber> SubscriberRepository { get; }

    /// <summary>
    /// Tags, task lists and task list items use dedicated repositories, while tag sets use the
    /// generic one; each ITag names its tag set through TagSetGuid.
    /// </summary>
    ITagRepository TagRepository { get; }

    IDirectoryRepository<ITagSet> TagSetRepository { get; }

    ITaskListItemRepository TaskListItemRepository { get; }

    ITaskListRepository TaskListRepository { get; }

    IRepository<ITenant> TenantRepository { get; }

    IRepository<ITimeZone> TimeZoneRepository { get; }

    IDirectoryRepository<ITopic> TopicRepository { get; }

    /// <summary>
    /// User links and user messages use plain IRepository, matching their entity interfaces
    /// deriving directly from IEntity.
    /// </summary>
    IRepository<IUserLink> UserLinkRepository { get; }

    IRepository<IUserMessage> UserMessageRepository { get; }

    IDirectoryRepository<IVariable> VariableRepository { get; }

    /// <summary>
    /// SaveChanges is the only method the context declares itself and returns an int; because the
    /// interface extends IDisposable, callers should dispose the context when their unit of work
    /// ends.
    /// </summary>
    int SaveChanges();
}
