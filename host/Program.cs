// The start of ElviLor: builds the web application on the address given by --urls and runs it.
var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();
app.Run();
