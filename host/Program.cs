// The start of ElviLor: builds the web application on the address given by --urls, joins the
// engine's manager to its features, loads the seed data into an empty database and maps the
// view-model hub at /vm.
using ElviLor.Abstractions.Managers;
using ElviLor.Features.Directory;
using ElviLor.Host;
using ElviLor.Managers.Engine;
using ElviLor.Web.ViewModel;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddSignalR();
builder.Services.AddSingleton<IViewModelControllerFactory, ViewModelControllerFactory>();

var app = builder.Build();

var manager = (DefaultManagerAdapter)BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager();
var directory = new DirectoryCarbonFeature(app.Configuration.GetConnectionString("Directory"));
manager.AddFeature<IDirectoryCarbonFeature>(directory);
app.Lifetime.ApplicationStopped.Register(directory.Dispose);
Seed.Load(directory, Path.Combine(app.Environment.ContentRootPath, app.Configuration["SeedFile"]));

app.MapHub<ViewModelHub>("/vm");

app.Run();
