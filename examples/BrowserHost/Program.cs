// The program in a browser on this machine: the host does the web view window's part and nothing
// more. Start: dotnet run --project examples/BrowserHost [-- --urls http://127.0.0.1:5080]
using IxlaZa;
using IxlaZa.BrowserHost;
using IxlaZa.Core.Services;

log4net.Config.BasicConfigurator.Configure(log4net.LogManager.GetRepository());

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseUrls(builder.Configuration["urls"] ?? "http://127.0.0.1:5080");
builder.WebHost.UseStaticWebAssets();
builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.AddIxlaZa();
builder.Services.AddSingleton<IWindowService, BrowserWindowService>();

var app = builder.Build();
app.UseAntiforgery();
app.MapStaticAssets();
app.MapRazorComponents<App>().AddInteractiveServerRenderMode();

app.Services.StartIxlaZa();
app.Run();
