// The program in a browser on this machine: the host does the web view window's part and nothing
// more. Start: dotnet run --project examples/BrowserHost [-- --urls http://127.0.0.1:5080]
using IxlaZa;
using IxlaZa.BrowserHost;
using IxlaZa.Core.Services;

log4net.Config.BasicConfigurator.Configure(log4net.LogManager.GetRepository());
// The program plays its notification sounds from Sounds/ in the working folder, as the Windows
// program runs in its own folder.
Directory.SetCurrentDirectory(AppContext.BaseDirectory);

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.WebHost.UseUrls(builder.Configuration["urls"] ?? "http://127.0.0.1:5080");
builder.WebHost.UseStaticWebAssets();
// One window: the services are the program's singletons, so a closed or reloaded page's circuit
// is disposed at once rather than kept listening to them.
builder.Services.AddRazorComponents().AddInteractiveServerComponents(options => options.DisconnectedCircuitMaxRetained = 0);
builder.Services.AddIxlaZa();
builder.Services.AddSingleton<IWindowService, BrowserWindowService>();

var app = builder.Build();
app.UseAntiforgery();
app.MapStaticAssets();
app.MapRazorComponents<App>().AddInteractiveServerRenderMode();

app.Services.StartIxlaZa();
app.Run();
