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
manager.AddFeature<IUserNotesFeature>(new UserNotesFeature(directory));
var tasks = new UserTaskFeature(directory);
manager.AddFeature<IUserTaskListFeature>(tasks);
manager.AddFeature<IUserTaskFeature>(tasks);
manager.AddFeature<IUserLinkFeature>(new UserLinkFeature(directory));
app.Lifetime.ApplicationStopped.Register(directory.Dispose);
app.Lifetime.ApplicationStopped.Register(identity.Dispose);
Seed.Load(directory, identity, Path.Combine(app.Environment.ContentRootPath, app.Configuration["SeedFile"]), app.Configuration.GetSection("Administrator"));

app.UseAuthentication();
app.UseAuthorization();
app.MapHub<ViewModelHub>("/vm").RequireAuthorization("SignedIn");

app.Run();
