using System.Runtime.CompilerServices;
using Bunit;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using IxlaZa.Core.Services;

// The tests share one settings folder, as the program's instances on one machine do.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxlaZa.Tests;

/// <summary>
/// The program's own registration, as the hosts build it, with a window of the test's own. The
/// settings, credentials and checkpoints go to a folder of this test run.
/// </summary>
public static class TestHost
{
    [ModuleInitializer]
    internal static void UseOwnConfigFolder()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME",
            Directory.CreateTempSubdirectory("ixlaza-tests-").FullName);
    }

    public static IServiceCollection AddTestServices(this IServiceCollection services)
    {
        return services.AddIxlaZa().AddSingleton<IWindowService, TestWindow>();
    }

    /// <summary>
    /// With an API URL the program talks to that server (a Debug build honours the override).
    /// </summary>
    public static ServiceProvider CreateServices(string? apiUrl = null)
    {
        var services = new ServiceCollection().AddTestServices().BuildServiceProvider();
        PointAt(services, apiUrl);
        return services;
    }

    public static BunitContext CreateContext(string? apiUrl = null)
    {
        var context = new BunitContext();
        context.JSInterop.Mode = JSRuntimeMode.Loose;
        context.Services.AddTestServices();
        PointAt(context.Services, apiUrl);
        return context;
    }

    private static void PointAt(IServiceProvider services, string? apiUrl)
    {
        services.GetRequiredService<ISettingsService>().ApiUrlOverride = apiUrl;
    }

    /// <summary>
    /// Starts the web API stand-in on a free port of 127.0.0.1, or on the given one.
    /// </summary>
    public static async Task<(WebApplication App, string ApiUrl)> StartApiServer(int port = 0,
        string applicationKey = ApiServer.Store.DefaultApplicationKey)
    {
        var app = ApiServer.ApiServerApp.Build(["--port", port.ToString(), "--application-key", applicationKey]);
        await app.StartAsync();
        return (app, app.Urls.First() + "/api/v1/");
    }

    public sealed class TestWindow : IWindowService
    {
        public bool TopMost { get; private set; }
        public bool IsMaximized => false;
        public void Minimize() { }
        public void ToggleMaximize() { }
        public void Close() { }
        public void SetTopMost(bool topMost) => TopMost = topMost;
        public Task<string?> BrowseFolderAsync(string? initialPath = null) => Task.FromResult<string?>(null);
    }
}
