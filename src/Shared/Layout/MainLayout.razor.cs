/*
 * Keeps the layout in step with the theme and notification services. It subscribes to their change
 * events when initialized and removes both handlers in Dispose. Each event re-renders through
 * InvokeAsync, so StateHasChanged runs on the component's dispatcher whatever thread raised the
 * event. The bell, theme and sign-out handlers change service state, and the theme handler also
 * writes the new theme into settings and saves it.
 */
using Microsoft.AspNetCore.Components;
using IxlaZa.Core.Models.Enums;
using IxlaZa.Core.Navigation;
using IxlaZa.Core.Notifications;
using IxlaZa.Core.Services;

namespace IxlaZa.Shared.Layout;

/// <summary>
/// The shell around every page: navigation (hidden on Login), notifications, theme, sign out and
/// the window controls, with the footer and toasts below. AppRoot passes the page as ChildContent;
/// the Debug page, which AppRoot leaves empty, is rendered here.
/// </summary>
public partial class MainLayout : ComponentBase, IDisposable
{
    private static readonly (AppPage Page, string Label)[] Pages =
    [
        (AppPage.Dashboard, "Dashboard"),
        (AppPage.Timetable, "Timetable"),
        (AppPage.Bookings, "Bookings"),
        (AppPage.Livemap, "Live Map"),
        (AppPage.Logbook, "Logbook"),
        (AppPage.Chat, "Chat"),
        (AppPage.AirlineSelect, "Airlines"),
        (AppPage.Settings, "Settings"),
    ];

    [Parameter] public RenderFragment? ChildContent { get; set; }

    [Inject] private NavigationService NavigationService { get; set; } = null!;
    [Inject] private ThemeService ThemeService { get; set; } = null!;
    [Inject] private NotificationService NotificationService { get; set; } = null!;
    [Inject] private ISettingsService SettingsService { get; set; } = null!;
    [Inject] private IApplicationService ApplicationService { get; set; } = null!;
    [Inject] private IWindowService WindowService { get; set; } = null!;

    private bool _bellOpen;

    protected override void OnInitialized()
    {
        ThemeService.OnThemeChanged += OnChanged;
        NotificationService.OnChanged += OnChanged;
    }

    private void OnChanged() => InvokeAsync(StateHasChanged);

    private void ToggleBell()
    {
        _bellOpen = !_bellOpen;
        // MarkAllRead is called only when the panel closes, not when it opens, so the
        // notifications keep their unread state while the panel is showing them.
        if (!_bellOpen)
        {
            NotificationService.MarkAllRead();
        }
    }

    private void ToggleTheme()
    {
        ThemeService.Toggle();
        // Toggle runs first so that IsDark already holds the new theme when it is copied into
        // settings.
        SettingsService.SetTheme(ThemeService.IsDark ? Theme.Dark : Theme.Light);
        SettingsService.SaveSettings();
    }

    private void SignOut()
    {
        ApplicationService.Logout();
        NavigationService.NavigateTo(AppPage.Login);
    }

    public void Dispose()
    {
        // Removing both handlers means the services stop calling OnChanged once this layout is
        // disposed.
        ThemeService.OnThemeChanged -= OnChanged;
        NotificationService.OnChanged -= OnChanged;
    }
}
