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
// Code generation and scaffolding (issue 11): converters and the scaffolder components run into the manager's temp folder.
manager.AddFeature<ElviLor.Features.Modeling.IScaffoldingCarbonFeature>(new ElviLor.Features.Modeling.ScaffoldingCarbonFeature(manager.GetFeature<IComponentsCarbonFeature>()));
app.Lifetime.ApplicationStopped.Register(directory.Dispose);
app.Lifetime.ApplicationStopped.Register(identity.Dispose);
Seed.Load(directory, identity, Path.Combine(app.Environment.ContentRootPath, app.Configuration["SeedFile"]), app.Configuration.GetSection("Administrator"));

app.UseAuthentication();
app.UseAuthorization();
app.MapHub<ViewModelHub>("/vm").RequireAuthorization("SignedIn");

app.Run();
