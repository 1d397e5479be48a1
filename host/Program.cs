// The start of ElviLor: builds the web application on the address given by --urls, joins the
// engine's manager to its features, loads the seed data into an empty database, signs users in
// with HTTP Basic and maps the view-model hub at /vm.
using ElviLor.Abstractions.Managers;
using ElviLor.Features.ClientAccount;
using ElviLor.Features.Components;
using ElviLor.Features.Directory;
using ElviLor.Host;
using ElviLor.Identity.Extensions;
using ElviLor.Identity.Feature;
using ElviLor.Identity.User.Features;
using ElviLor.Managers.Engine;
using ElviLor.Web.Authentication.Basic;
using ElviLor.Web.Authorization;
using ElviLor.Web.ViewModel;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddSignalR();
builder.Services.AddSingleton<IViewModelControllerFactory, ViewModelControllerFactory>();
builder.Services.AddTransient(_ => BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext());
builder.Services.AddAuthentication("Basic")
    .AddScheme<BasicAuthenticationOptions, BasicAuthenticationHandler>("Basic", null);
builder.Services.AddAuthorization(options =>
{
    options.AddPolicy("SignedIn", new CookieAuthorizationPolicy("Basic"));
    options.AddPolicy("Administrators", new RolesAuthorizationPolicy(new List<string> { "Administrator" }, "Basic"));
});
// Sessions, the cookie, OIDC and JWT bearer schemes, the web policies and notifications (WebInfrastructure.cs).
builder.AddWebInfrastructure();

var app = builder.Build();
ServiceLocator.Current.Provider = app.Services;

var manager = (DefaultManagerAdapter)BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager();
var directory = new DirectoryCarbonFeature(app.Configuration.GetConnectionString("Directory"));
var identity = new IdentityCarbonFeature(app.Configuration.GetConnectionString("Identity"), directory);
manager.AddFeature<IDirectoryCarbonFeature>(directory);
manager.AddFeature<IIdentityCarbonFeature>(identity);
manager.AddFeature<IComponentsCarbonFeature>(new ComponentsCarbonFeature(directory));
var clientAccounts = new ClientAccountCarbonFeature(directory);
manager.AddFeature<IClientAccountCarbonFeature>(clientAccounts);
DateTimeExtensions.UserTimeZone = () => clientAccounts.UserTimeZone;
// The signed-in user's own calendar, messages, notes, task lists and links.
var calendar = new UserCalendarFeature(directory);
manager.AddFeature<IUserCalendarFeature>(calendar);
manager.AddFeature<IUserCalendarEventFeature>(calendar);
manager.AddFeature<IUserMessageFeature>(new UserMessageFeature(directory));
// A delivered message's notification (published on the event bus) goes to its user on /notifications.
manager.EventBus.Add(new ElviLor.Engine.Bus.DelegateEventHandler<ElviLor.Notification.UserNotificationModel>(app.Services.GetRequiredService<ElviLor.Web.Hubs.IUserNotificationHub>().Notify));
manager.AddFeature<IUserNotesFeature>(new UserNotesFeature(directory));
var tasks = new UserTaskFeature(directory);
manager.AddFeature<IUserTaskListFeature>(tasks);
manager.AddFeature<IUserTaskFeature>(tasks);
manager.AddFeature<IUserLinkFeature>(new UserLinkFeature(directory));
// Code generation and scaffolding: converters and the scaffolder components run into the manager's temp folder.
manager.AddFeature<ElviLor.Features.Modeling.IScaffoldingCarbonFeature>(new ElviLor.Features.Modeling.ScaffoldingCarbonFeature(manager.GetFeature<IComponentsCarbonFeature>()));
// Solutions: the solution feature activates the registered kinds of solution items.
manager.AddFeature<ElviLor.Features.Solution.ISolutionCarbonFeature>(new ElviLor.Features.Solution.SolutionCarbonFeature(manager.GetFeature<IComponentsCarbonFeature>()));
app.Lifetime.ApplicationStopped.Register(directory.Dispose);
app.Lifetime.ApplicationStopped.Register(identity.Dispose);
Seed.Load(directory, identity, Path.Combine(app.Environment.ContentRootPath, app.Configuration["SeedFile"]), app.Configuration.GetSection("Administrator"));

// Engine services: the settings of Config:Services, the system log, the scheduler and the
// stand-ins of the network servers; each service whose StartupType is Automatic starts here.
manager.Config = app.Configuration.GetSection("Config").Get<ElviLor.Configuration.Services.EngineConfig>() ?? new();
var systemLog = new ElviLor.Features.Logging.LoggingCarbonFeature(app.Configuration.GetConnectionString("Log"));
manager.AddFeature<ElviLor.Features.Logging.ILoggingCarbonFeature>(systemLog);
app.Lifetime.ApplicationStopped.Register(systemLog.Dispose);
var scheduler = new ElviLor.Services.Scheduler.SchedulerCarbonService(directory, manager.GetFeature<IComponentsCarbonFeature>(), manager.EventBus);
var services = new (ElviLor.Engine.Service.ICarbonService Service, ElviLor.Configuration.Services.ServiceConfig Settings)[]
{
    (scheduler, manager.Config.Services.Scheduler),
    (new ElviLor.Services.Documents.DocumentsEngineService(), manager.Config.Services.Documents),
    (new ElviLor.Stubs.SmtpStandIn(), manager.Config.Services.SMTP),
    (new ElviLor.Stubs.SmbStandIn(), manager.Config.Services.SMB),
    (new ElviLor.Stubs.SshStandIn(), manager.Config.Services.SSH),
    (new ElviLor.Stubs.MessagingStandIn(), manager.Config.Services.Messaging),
    (new ElviLor.Stubs.WebServerStandIn(), manager.Config.Services.Web),
};
manager.AddFeature<ElviLor.Services.Scheduler.ISchedulerCarbonService>(scheduler);
manager.AddFeature<ElviLor.Services.Documents.IDocumentsEngineService>((ElviLor.Services.Documents.IDocumentsEngineService)services[1].Service);
manager.AddFeature<ElviLor.Services.Network.ISmtpEngineService>((ElviLor.Services.Network.ISmtpEngineService)services[2].Service);
manager.AddFeature<ElviLor.Services.Network.ISMEngineService>((ElviLor.Services.Network.ISMEngineService)services[3].Service);
manager.AddFeature<ElviLor.Services.Network.ISshEngineService>((ElviLor.Services.Network.ISshEngineService)services[4].Service);
manager.AddFeature<ElviLor.Services.Messaging.IMessagingEngineService>((ElviLor.Services.Messaging.IMessagingEngineService)services[5].Service);
manager.AddFeature<ElviLor.Services.Web.IWebCarbonService>((ElviLor.Services.Web.IWebCarbonService)services[6].Service);
foreach (var (service, settings) in services.Where(x => x.Settings.StartupType == ElviLor.Configuration.StartupType.Automatic))
    service.StartAsync(manager).Wait();
app.Lifetime.ApplicationStopping.Register(() => { foreach (var (service, _) in services) service.StopAsync(manager).Wait(); });

// Buffering, .vue, robots/sitemap, routing, sessions, MS-OFBA and the pages the policies guard (WebInfrastructure.cs).
app.UseWebInfrastructure();
app.UseAuthentication();
app.UseAuthorization();
app.MapHub<ViewModelHub>("/vm").RequireAuthorization("SignedIn");

app.Run();
