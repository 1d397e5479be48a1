/*
 * Opens the directory store over a connection string and hands out one repository per kind of
 * record. The base context receives the namespace of Model.Record. Every repository property
 * builds a new repository bound to this context on each read. Callers therefore share the
 * context's state but not repository objects, and no repository should be used after the context
 * is disposed. Kinds with a repository class of their own get that class. The rest use the generic
 * DirectoryRepository or Repository, each pairing the entity interface callers see with its class
 * in Model.
 */
using ElviLor.Abstractions;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using ElviLor.Data.Directory.Services.Base;

namespace ElviLor.Data.Directory;

/// <summary>The directory database: the classes of ElviLor.Data.Directory.Model.</summary>
public class DirectoryDbContext : EntityDbContext, IDirectoryDbContext
{
    /// <summary>
    /// The namespace is taken from typeof(Model.Record), so it follows that class wherever it
    /// lives.
    /// </summary>
    public DirectoryDbContext(string connectionString) : base(connectionString, typeof(Model.Record).Namespace)
    {
    }

    /// <summary>
    /// Together with ObjectParameterRepository, this feeds GetParametersAsDictionary: definitions
    /// give the parameter names, and parameters give the stored values.
    /// </summary>
    public IObjectParameterDefinitionRepository ObjectParameterDefinitionRepository => new Repositories.ObjectParameterDefinitionRepository(this);

    public IObjectParameterRepository ObjectParameterRepository => new Repositories.ObjectParameterRepository(this);

    public IApplicationHostBindingRepository ApplicationHostBindingRepository => new Repositories.ApplicationHostBindingRepository(this);

    public IApplicationIPFilterRepository ApplicationIPFilterRepository => new Repositories.ApplicationIPFilterRepository(this);

    public IApplicationProxyRepository ApplicationProxyRepository => new Repositories.ApplicationProxyRepository(this);

    public IApplicationRepository ApplicationRepository => new Repositories.ApplicationRepository(this);

    public IApplicationRewriteRepository ApplicationRewriteRepository => new Repositories.ApplicationRewriteRepository(this);

    /// <summary>
    /// Kinds with no repository class of their own get DirectoryRepository, typed by the entity
    /// interface and its matching Model class.
    /// </summary>
    public IDirectoryRepository<IBlog> BlogRepository => new DirectoryRepository<IBlog, Model.Blog>(this);

    public IDirectoryRepository<ICalendar> CalendarRepository => new DirectoryRepository<ICalendar, Model.Calendar>(this);

    public IDirectoryRepository<ICertificate> CertificateRepository => new DirectoryRepository<ICertificate, Model.Certificate>(this);

    /// <summary>
    /// Some kinds, such as client accounts, countries, cultures, currencies, tenants and time
    /// zones, get the plain Repository and are exposed as IRepository rather than
    /// IDirectoryRepository.
    /// </summary>
    public IRepository<IClientAccount> ClientAccountRepository => new Repository<IClientAccount, Model.ClientAccount>(this);

    public IDirectoryRepository<ICluster> ClusterRepository => new DirectoryRepository<ICluster, Model.Cluster>(this);

    public IComponentRepository ComponentRepository => new Repositories.ComponentRepository(this);

    public IDirectoryRepository<IContact> ContactRepository => new DirectoryRepository<IContact, Model.Contact>(this);

    public IRepository<ICountry> CountryRepository => new Repository<ICountry, Model.Country>(this);

    public IRepository<ICulture> CultureRepository => new Repository<ICulture, Model.Culture>(this);

    public IRepository<ICurrency> CurrencyRepository => new Repository<ICurrency, Model.Currency>(this);

    public IDataHubRepository DataHubRepository => new Repositories.DataHubRepository(this);

    public IDataModelRepository DataModelRepository => new Repositories.DataModelRepository(this);

    public IDirectoryRepository<IDataSource> DataSourceRepository => new DirectoryRepository<IDataSource, Model.DataSource>(this);

    public IDirectoryRepository<IDataTransform> DataTransformRepository => new DirectoryRepository<IDataTransform, Model.DataTransform>(this);

    /// <summary>
    /// TabularReportComponent finds a report's database connection here by its Guid and opens the
    /// stored connection string.
    /// </summary>
    public IDirectoryRepository<IDatabaseConnection> DatabaseConnectionRepository => new DirectoryRepository<IDatabaseConnection, Model.DatabaseConnection>(this);

    public IDirectoryRepository<IDevice> DeviceRepository => new DirectoryRepository<IDevice, Model.Device>(this);

    public IDirectoryRepository<IDocumentManagement> DocumentManagementRepository => new DirectoryRepository<IDocumentManagement, Model.DocumentManagement>(this);

    public IDirectoryRepository<IDocument> DocumentRepository => new DirectoryRepository<IDocument, Model.Document>(this);

    public IDirectoryRepository<IEndpoint> EndpointRepository => new DirectoryRepository<IEndpoint, Model.Endpoint>(this);

    public IDirectoryRepository<IEvent> EventRepository => new DirectoryRepository<IEvent, Model.Event>(this);

    public IDirectoryRepository<IFile> FileRepository => new DirectoryRepository<IFile, Model.File>(this);

    public IDirectoryRepository<IFileSystem> FileSystemRepository => new DirectoryRepository<IFileSystem, Model.FileSystem>(this);

    public IDirectoryRepository<IHost> HostRepository => new DirectoryRepository<IHost, Model.Host>(this);

    public IDirectoryRepository<IIdentityProvider> IdentityProviderRepository => new DirectoryRepository<IIdentityProvider, Model.IdentityProvider>(this);

    public IDirectoryRepository<IIdentity> IdentityRepository => new DirectoryRepository<IIdentity, Model.Identity>(this);

    public IJobHistoryRepository JobHistoryRepository => new Repositories.JobHistoryRepository(this);

    public IDirectoryRepository<IJob> JobRepository => new DirectoryRepository<IJob, Model.Job>(this);

    public IMediaCollectionItemRepository MediaCollectionItemRepository => new Repositories.MediaCollectionItemRepository(this);

    public IDirectoryRepository<IMediaCollection> MediaCollectionRepository => new DirectoryRepository<IMediaCollection, Model.MediaCollection>(this);

    public IMessageChannelItemRepository MessageChannelItemRepository => new Repositories.MessageChannelItemRepository(this);

    public IDirectoryRepository<IMessageChannel> MessageChannelRepository => new DirectoryRepository<IMessageChannel, Model.MessageChannel>(this);

    public IDirectoryRepository<IMicroService> MicroServiceRepository => new DirectoryRepository<IMicroService, Model.MicroService>(this);

    public IDirectoryRepository<IOrganisationalUnit> OrganisationalUnitRepository => new DirectoryRepository<IOrganisationalUnit, Model.OrganisationalUnit>(this);

    public IDirectoryRepository<IPackage> PackageRepository => new DirectoryRepository<IPackage, Model.Package>(this);

    public IDirectoryRepository<IPackageStore> PackageStoreRepository => new DirectoryRepository<IPackageStore, Model.PackageStore>(this);

    public IDirectoryRepository<IPerson> PersonRepository => new DirectoryRepository<IPerson, Model.Person>(this);

    public IDirectoryRepository<IPosition> PositionRepository => new DirectoryRepository<IPosition, Model.Position>(this);

    public IDirectoryRepository<IPost> PostRepository => new DirectoryRepository<IPost, Model.Post>(this);

    public IDirectoryRepository<IPublisher> PublisherRepository => new DirectoryRepository<IPublisher, Model.Publisher>(this);

    public IDirectoryRepository<IQuery> QueryRepository => new DirectoryRepository<IQuery, Model.Query>(this);

    public IDirectoryRepository<IQueue> QueueRepository => new DirectoryRepository<IQueue, Model.Queue>(this);

    public IDirectoryRepository<IRemoteCall> RemoteCallRepository => new DirectoryRepository<IRemoteCall, Model.RemoteCall>(this);

    public IDirectoryRepository<IReport> ReportRepository => new DirectoryRepository<IReport, Model.Report>(this);

    public IDirectoryRepository<ISecurityGroup> SecurityGroupRepository => new DirectoryRepository<ISecurityGroup, Model.SecurityGroup>(this);

    public ISolutionItemRepository SolutionItemRepository => new Repositories.SolutionItemRepository(this);

    public ISolutionRepository SolutionRepository => new Repositories.SolutionRepository(this);

    public IRepository<ISource> SourceRepository => new Repository<ISource, Model.Source>(this);

    public IDirectoryRepository<IStorage> StorageRepository => new DirectoryRepository<IStorage, Model.Storage>(this);

    public IDirectoryRepository<ISubscriber> SubscriberRepository => new DirectoryRepository<ISubscriber, Model.Subscriber>(this);

    public ITagRepository TagRepository => new Repositories.TagRepository(this);

    public IDirectoryRepository<ITagSet> TagSetRepository => new DirectoryRepository<ITagSet, Model.TagSet>(this);

    public ITaskListItemRepository TaskListItemRepository => new Repositories.TaskListItemRepository(this);

    public ITaskListRepository TaskListRepository => new Repositories.TaskListRepository(this);

    public IRepository<ITenant> TenantRepository => new Repository<ITenant, Model.Tenant>(this);

    public IRepository<ITimeZone> TimeZoneRepository => new Repository<ITimeZone, Model.TimeZone>(this);

    public IDirectoryRepository<ITopic> TopicRepository => new DirectoryRepository<ITopic, Model.Topic>(this);

    public IRepository<IUserLink> UserLinkRepository => new Repository<IUserLink, Model.UserLink>(this);

    public IRepository<IUserMessage> UserMessageRepository => new Repository<IUserMessage, Model.UserMessage>(this);

    public IDirectoryRepository<IVariable> VariableRepository => new DirectoryRepository<IVariable, Model.Variable>(this);
}
