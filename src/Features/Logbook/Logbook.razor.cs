/*
 * Loads and shows a pilot's logbook entries: on start it takes the current pilot, or else the
 * signed-in user's first pilot, then fetches entries through the logbook service. It listens for
 * application state changes until Dispose unsubscribes. A change to a pilot of another airline
 * reloads the entries, while other changes only re-render.
 */
using Microsoft.AspNetCore.Components;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Events;
using IxlaZa.Core.Navigation;
using IxlaZa.Core.Services;

namespace IxlaZa.Features.Logbook;

public partial class Logbook : ComponentBase, IDisposable
{
    [Inject] private NavigationService  NavigationService { get; set; } = null!;
    [Inject] private LogbookService     LogbookService    { get; set; } = null!;
    [Inject] private IApplicationService ApplicationService { get; set; } = null!;

    private Pilot? _pilot;
    private bool  _loading;
    private List<LogbookEntry> _entries = new();
    private string? _error;
    /// <summary>
    /// Id of the one expanded entry, with 0 meaning none are open.
    /// </summary>
    private int    _openId;

    protected override async Task OnInitializedAsync()
    {
        _pilot = ApplicationService.Pilot ?? ApplicationService.SignedInUser?.Pilots.FirstOrDefault();
        ApplicationService.ApplicationStateChanged += OnStateChanged;
        await LoadEntriesAsync();
    }

    private async Task LoadEntriesAsync()
    {
        _loading = true;
        _error   = null;
        // Renders before the await so the loading state shows during the fetch.
        StateHasChanged();
        var (entries, error) = await LogbookService.GetEntriesAsync(_pilot);
        // A failed refresh keeps the entries already shown.
        if (error == null) _entries = entries;
        _error   = error;
        _loading = false;
    }

    /// <summary>
    /// Toggling the open entry closes it; any other id replaces it.
    /// </summary>
    private void ToggleEntry(int id) => _openId = _openId == id ? 0 : id;

    private void OnStateChanged(object? sender, ApplicationStateEventArgs e)
    {
        var newPilot = ApplicationService.Pilot;
        // A null pilot keeps the previous one rather than clearing the page; a pilot of another
        // airline has its own logbook, which is loaded.
        if (newPilot != null && newPilot.Airline.Id != _pilot?.Airline.Id)
        {
            _pilot = newPilot;
            // Goes through InvokeAsync so loading and rendering run on the component's dispatcher,
            // whatever thread raised the event.
            InvokeAsync(async () => { await LoadEntriesAsync(); StateHasChanged(); });
            return;
        }
        if (newPilot != null) _pilot = newPilot;
        InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// For example, 1h 5m 30s gives "1h 05m" and 4m 7s gives "4m 07s".
    /// </summary>
    private static string FormatDuration(TimeSpan t) =>
        t.TotalHours >= 1 ? $"{(int)t.TotalHours}h {t.Minutes:D2}m" : $"{t.Minutes}m {t.Seconds:D2}s";

    public void Dispose() =>
        ApplicationService.ApplicationStateChanged -= OnStateChanged;
}
