/*
 * Tests the program's startup wiring and app shell without a flight. They check that every
 * component's injected services resolve from the shared registration, that the shipped log4net
 * config writes where LogFilePath points, and that signing in with no server shows a connection
 * error. They also cover the theme switch, the notification bell, the dev-mode Debug page and
 * saved settings. Persistence is checked by reading a new SettingsService, which loads from the
 * test run's settings folder.
 */
using System.Reflection;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using IxlaZa.Core.Models.Enums;
using IxlaZa.Core.Navigation;
using IxlaZa.Core.Notifications;
using IxlaZa.Core.Services;
using IxlaZa.Features.Login;

namespace IxlaZa.Tests;

public class StartTests
{
    [Fact]
    public void RegistrationResolvesEveryInjectionOfEveryComponent()
    {
        using var services = TestHost.CreateServices();
        // Takes every concrete IComponent type in the assembly holding AppRoot. Non-public
        // properties are included so that private [Inject] properties are checked too.
        var components = typeof(AppRoot).Assembly.GetTypes()
            .Where(t => typeof(IComponent).IsAssignableFrom(t) && !t.IsAbstract);

        var missing = components
            .SelectMany(t => t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(p => p.GetCustomAttribute<InjectAttribute>() != null && p.PropertyType != typeof(IJSRuntime))
                .Select(p => (t.Name, p.PropertyType)))
            .Where(i => services.GetService(i.PropertyType) == null)
            .ToList();

        Assert.Empty(missing);
        // SoundService must resolve to the same instance by class and by interface, so both names
        // share one playback state.
        Assert.Same(services.GetRequiredService<SoundService>(), services.GetRequiredService<ISoundService>());
    }

    [Fact]
    public void ShippedLogConfigurationWritesTheLogWhereTheProgramPointsIt()
    {
        var logFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "logs", "ixlaza.log");
        // A fresh, uniquely named repository keeps this file appender apart from the global
        // log4net setup other tests configure.
        var repository = log4net.LogManager.CreateRepository(Guid.NewGuid().ToString("N"));
        // LogFilePath is set before Configure reads the config file, which takes the log path from
        // it.
        log4net.GlobalContext.Properties["LogFilePath"] = logFile;
        log4net.Config.XmlConfigurator.Configure(repository, new FileInfo(Path.Combine(AppContext.BaseDirectory, "Config", "log4net.config")));

        log4net.LogManager.GetLogger(repository.Name, typeof(ApplicationService)).Debug("Logging initialized");
        // Shutdown closes the appenders, so the line is flushed to disk before the file is read.
        repository.Shutdown();

        Assert.Contains("DEBUG IxlaZa.Core.Services.ApplicationService - Logging initialized", File.ReadAllText(logFile));
    }

    [Fact]
    public void SigningInWithNoServerReachableShowsTheConnectionError()
    {
        // No API URL means no override, and the test expects no server at the default address; up
        // to 20 seconds are allowed for the connection to fail.
        using var context = TestHost.CreateContext();
        var cut = context.Render<AppRoot>();

        // No navigation bar is rendered before sign-in.
        Assert.Empty(cut.FindAll(".app-nav"));
        cut.Find("#login-email").Change("pilot@example.org");
        cut.Find("#login-password").Change("secret");
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Contains("Unable to connect to the server", cut.Find(".login-error").TextContent),
            TimeSpan.FromSeconds(20));
        Assert.Equal(AppPage.Login, context.Services.GetRequiredService<NavigationService>().CurrentPage);
    }

    [Fact]
    public void LayoutSwitchesThemeAndKeepsIt()
    {
        using var context = TestHost.CreateContext();
        var cut = context.Render<AppRoot>();
        cut.InvokeAsync(() => context.Services.GetRequiredService<NavigationService>().NavigateTo(AppPage.Settings));

        cut.Find("button[title='Switch theme']").Click();

        Assert.Equal("dark", cut.Find(".app-shell").GetAttribute("data-theme"));
        // A new SettingsService reads back what the switch saved, so the theme persists beyond the
        // rendered component.
        Assert.Equal(Theme.Dark, new SettingsService().GetTheme());
        cut.Find("button[title='Switch theme']").Click();
        Assert.Equal(Theme.Light, new SettingsService().GetTheme());
    }

    [Fact]
    public void BellCountsUnreadNotificationsUntilOpenedAndClosed()
    {
        using var context = TestHost.CreateContext();
        var cut = context.Render<AppRoot>();
        cut.InvokeAsync(() => context.Services.GetRequiredService<NavigationService>().NavigateTo(AppPage.Dashboard));
        var notifications = context.Services.GetRequiredService<NotificationService>();

        notifications.Push("Flight Phase Changed", "Phase transitioned to: Boarding");
        cut.WaitForAssertion(() => Assert.Equal("1", cut.Find(".app-bell-count").TextContent));

        cut.Find("button[title='Notifications']").Click();
        Assert.Contains("Phase transitioned to: Boarding", cut.Find(".app-bell-panel").TextContent);
        // Closing the panel marks all notifications read, so the count element is removed rather
        // than showing 0.
        cut.Find("button[title='Notifications']").Click();
        Assert.Empty(cut.FindAll(".app-bell-count"));

        cut.Find("button[title='Notifications']").Click();
        // Clear all empties the list itself, not only the unread count.
        cut.FindAll(".app-bell-head button").Single(b => b.TextContent == "Clear all").Click();
        Assert.Contains("No notifications", cut.Find(".app-bell-panel").TextContent);
    }

    [Fact]
    public void DebugPageIsReachableOnlyInDevMode()
    {
        using var context = TestHost.CreateContext();
        var cut = context.Render<AppRoot>();
        var navigation = context.Services.GetRequiredService<NavigationService>();
        cut.InvokeAsync(() => navigation.NavigateTo(AppPage.Dashboard));
        Assert.DoesNotContain(cut.FindAll(".app-nav-item"), b => b.TextContent == "Debug");

        // With DevMode on, navigating again re-renders the shell, which then lists the Debug item.
        context.Services.GetRequiredService<ISettingsService>().DevMode = true;
        cut.InvokeAsync(() => navigation.NavigateTo(AppPage.Debug));

        cut.WaitForAssertion(() => Assert.Contains(cut.FindAll(".app-nav-item"), b => b.TextContent == "Debug"));
        Assert.Contains("Reverb / WebSocket", cut.Markup);
    }

    [Fact]
    public void SavedSettingsSurviveARestart()
    {
        using var context = TestHost.CreateContext();
        var cut = context.Render<Features.Settings.Settings>();

        cut.Find("input[placeholder]").Change("http://127.0.0.1:5090/api/v1/");
        // Several checkboxes exist, so this one is found by its label text.
        cut.FindAll("input[type=checkbox]").Single(i => i.ParentElement!.TextContent.Contains("Take the route from SimBrief")).Change(false);
        cut.Find("button.btn--accent").Click();

        var restarted = new SettingsService();
        Assert.False(restarted.SimBriefSyncRoute);
        Assert.Equal("http://127.0.0.1:5090/api/v1/", restarted.ApiUrl);
    }
}
