using System.Runtime.CompilerServices;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using IxlaZa.Core.Services;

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

    public static ServiceProvider CreateServices() => new ServiceCollection().AddTestServices().BuildServiceProvider();

    public static BunitContext CreateContext()
    {
        var context = new BunitContext();
        context.JSInterop.Mode = JSRuntimeMode.Loose;
        context.Services.AddTestServices();
        return context;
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
