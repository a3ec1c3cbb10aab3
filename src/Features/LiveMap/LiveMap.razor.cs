/*
 * Shows a live map through JavaScript interop: one map, the user's own aircraft moved on each
 * simulator data event, and other pilots' flights refreshed from the API every 30 seconds. Both
 * kinds of marker go through SetAircraftMarker and RemoveAircraftMarker, which keep _markers in
 * step with the map so that panning can reuse the last known positions. Selection lives in
 * _selectedMarkerId, which is either OwnMarkerId or "pilot-{BookingId}"; list clicks, marker
 * clicks and polls all change it. The map must be created on first render before anything else
 * calls into it, and DisposeAsync undoes that setup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using log4net;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using IxlaZa.Core.Logging;
using IxlaZa.Core.Models.Api;
using IxlaZa.Core.Models.Enums;
using IxlaZa.Core.Models.Events;
using IxlaZa.Core.Services;

namespace IxlaZa.Features.LiveMap;

public partial class LiveMap : ComponentBase, IAsyncDisposable
{
    private static readonly ILog Log = AppLogger.For<LiveMap>();

    /// <summary>
    /// Latest flight list from the API, replaced wholesale on each successful poll; the list panel
    /// and GetSelectedFlight both read it.
    /// </summary>
    private List<LiveMapFlightDto> _livemapFlights = [];

    /// <summary>
    /// Passed on every interop call so the script knows which map to act on.
    /// </summary>
    private const string MapId        = "main-livemap";
    /// <summary>
    /// Has no "pilot-" prefix, so stale-marker removal and GetSelectedFlight never touch it.
    /// </summary>
    private const string OwnMarkerId  = "own-aircraft";

    private const int PollIntervalSeconds = 30;
    private const double DefaultLat = 20.0;
    private const double DefaultLng = 0.0;
    private const double DefaultZoom = 1.5;

    /// <summary>
    /// Marker id to the last position sent to the map, used to pan to a marker without asking the
    /// script.
    /// </summary>
    private readonly Dictionary<string, (double Lat, double Lng)> _markers = [];
    private bool _following;
    private System.Threading.Timer? _pollTimer;
    private DotNetObjectReference<LiveMap>? _dotNetRef;
    private string? _selectedMarkerId;

    // Everything the selection panel renders.  Own aircraft and selected
    // pilots are different shapes, so both feed one display record.
    private sealed record FlightDetails(
        string Badge,        
        string Callsign,
        string? FlightNumber,
        string? Aircraft,
        string? OperatorName,
        string? OperatorLogoUrl,
        string? Departure,
        string? Arrival,
        string? PilotName,
        string? Phase,
        int? Altitude,
        int? GroundSpeed,
        double? Heading,
        double? DistanceRemaining,
        DateTime? ReportedAt);

    [Inject] private ThemeService ThemeService { get; set; } = null!;
    [Inject] private IApiClientV1 ApiClient { get; set; } = null!;
    [Inject] private ISimulatorDataService SimulatorDataService { get; set; } = null!;
    [Inject] private IApplicationService ApplicationService { get; set; } = null!;
    [Inject] private IJSRuntime JS { get; set; } = null!;

    /// <summary>
    /// Only the first render does any work, so the map, click callback, event handlers and timer
    /// are each set up once.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (!firstRender)
            return;

        // The map is created before click registration, the event handlers and the timer, because
        // each of them calls into this map.
        await JS.InvokeVoidAsync("mapInterop.init",
            MapId, DefaultLat, DefaultLng, DefaultZoom, ThemeService.IsDark);

        // Held in a field so DisposeAsync can release it; the script uses it to call
        // OnMarkerClicked.
        _dotNetRef = DotNetObjectReference.Create(this);
        await JS.InvokeVoidAsync("mapInterop.registerClickCallback", MapId, _dotNetRef);

        SimulatorDataService.DataChanged += OnSimulatorDataChanged;
        ThemeService.OnThemeChanged += OnThemeChanged;

        // A due time of zero makes the first poll start at once, then one every 30 seconds.
        _pollTimer = new System.Threading.Timer(
            OnPollTick,
            null,
            TimeSpan.Zero,
            TimeSpan.FromSeconds(PollIntervalSeconds));
    }

    /// <summary>
    /// Theme events can arrive off the render context; the returned task is not awaited.
    /// </summary>
    private void OnThemeChanged() =>
        InvokeAsync(() => JS.InvokeVoidAsync(
            "mapInterop.setTheme", MapId, ThemeService.IsDark).AsTask());

    [JSInvokable]
    public async Task OnMarkerClicked(string markerId)
    {
        await InvokeAsync(async () =>
        {
            await SetSelectionAsync(markerId);
            StateHasChanged();
        });
    }

    /// <summary>
    /// Also turns off following, so a cleared selection never leaves the view chasing nothing.
    /// </summary>
    private async Task ClearSelection()
    {
        _following = false;
        await SetSelectionAsync(null);
    }

    /// <summary>
    /// Flights without a position have no entry in _markers, so selecting them shows details but
    /// does not pan.
    /// </summary>
    private async Task SelectFlight(LiveMapFlightDto f)
    {
        var markerId = $"pilot-{f.BookingId}";
        await SetSelectionAsync(markerId);

        if (_markers.TryGetValue(markerId, out var pos))
            await JS.InvokeVoidAsync("mapInterop.panTo", MapId, pos.Lat, pos.Lng);
    }

    private async Task SetSelectionAsync(string? markerId)
    {
        _selectedMarkerId = markerId;
        await JS.InvokeVoidAsync("mapInterop.setSelected", MapId, markerId);
    }

    /// <summary>
    /// Parses the booking id from the marker id, e.g. "pilot-42" gives 42; the own marker or an
    /// unparsable suffix gives null.
    /// </summary>
    private LiveMapFlightDto? GetSelectedFlight()
    {
        if (_selectedMarkerId is null || !_selectedMarkerId.StartsWith("pilot-"))
            return null;

        if (!int.TryParse(_selectedMarkerId["pilot-".Length..], out var bookingId))
            return null;

        return _livemapFlights.FirstOrDefault(f => f.BookingId == bookingId);
    }

    private FlightDetails? GetSelectedDetails()
    {
        // Own aircraft details combine live simulator data with the current flight and pilot from
        // the application service.
        if (_selectedMarkerId == OwnMarkerId)
        {
            var own = SimulatorDataService.FlightState.CurrentFlightData;
            var flight = ApplicationService.Flight;
            var pilot = ApplicationService.Pilot;

            return new FlightDetails(
                Badge: "You",
                Callsign: flight?.Callsign ?? pilot?.Username ?? "—",
                FlightNumber: flight?.FlightNumber,
                Aircraft: flight is null ? null :
                    $"{flight.AircraftName} ({flight.AircraftRegistration})",
                OperatorName: null,
                OperatorLogoUrl: null,
                Departure: flight?.Departure.Ident,
                Arrival: flight?.Arrival.Ident,
                PilotName: pilot?.Username,
                Phase: OwnPhaseLabel(SimulatorDataService.FlightState.FlightPhase),
                Altitude: own is null ? null : (int)own.Altitude,
                GroundSpeed: own is null ? null : (int)own.GroundSpeed,
                Heading: own?.HeadingTrue,
                DistanceRemaining: null,
                ReportedAt: null);
        }

        var f = GetSelectedFlight();
        if (f is null) return null;

        return new FlightDetails(
            Badge: "BELLAVIA",
            Callsign: f.Callsign ?? f.FlightNumber ?? $"#{f.BookingId}",
            FlightNumber: f.FlightNumber,
            Aircraft: f.AircraftType,
            OperatorName: f.Operator?.Name,
            OperatorLogoUrl: f.Operator?.LogoUrlDark,
            Departure: f.DepartureIcao,
            Arrival: f.ArrivalIcao,
            PilotName: f.PilotName,
            Phase: ReportedPhaseLabel(f.Phase),
            Altitude: f.Altitude,
            GroundSpeed: f.GroundSpeed,
            Heading: f.TrueHeading,
            DistanceRemaining: f.DistanceRemaining,
            ReportedAt: f.ReportedAt);
    }

    /// <summary>
    /// The simulator event may fire off the render context; InvokeAsync marshals the marker update
    /// and its task is not awaited.
    /// </summary>
    private void OnSimulatorDataChanged(object? sender, SimulatorDataEventArgs e)
    {
        InvokeAsync(UpdateOwnMarkerAsync);
    }

    private async Task UpdateOwnMarkerAsync()
    {
        // No data yet means the own marker is neither placed nor moved.
        var data = SimulatorDataService.FlightState.CurrentFlightData;
        if (data is null)
            return;

        await SetAircraftMarker(OwnMarkerId, data.Latitude, data.Longitude, data.HeadingTrue, null, isOwn: true);
        await FollowSelectionAsync();
        StateHasChanged();
    }

    /// <summary>
    /// Timer callbacks run on thread-pool threads, so the poll is queued onto the component's
    /// context.
    /// </summary>
    private void OnPollTick(object? _)
    {
        _ = InvokeAsync(FetchAndUpdateOtherPilotsAsync);
    }

    private async Task FetchAndUpdateOtherPilotsAsync()
    {
        var pilot = ApplicationService.Pilot;
        // Without a signed-in pilot there is no airline id to query, so the tick does nothing.
        if (pilot is null) return;
        
        try
        {
            var response = await ApiClient.LiveMap(new LiveMapRequestDto { AirlineId = pilot.Airline.Id });

            _livemapFlights = response.Flights;
            var activePilotIds = response.Flights.Select(f => $"pilot-{f.BookingId}").ToHashSet();

            // Only pilot markers absent from this response are removed; the own marker never
            // matches the prefix.
            var stale = _markers.Keys
                .Where(k => k.StartsWith("pilot-") && !activePilotIds.Contains(k))
                .ToList();

            foreach (var id in stale)
                await RemoveAircraftMarker(id);

            // A selected pilot who dropped out of the response is deselected, which also stops
            // following.
            if (_selectedMarkerId is not null &&
                _selectedMarkerId.StartsWith("pilot-") &&
                !activePilotIds.Contains(_selectedMarkerId))
            {
                await ClearSelection();
            }

            foreach (var flight in response.Flights)
            {
                // A flight with no position still appears in the list panel but gets no marker, and
                // loses one an earlier poll placed. Selecting it from the list then shows its
                // details without panning.
                var id = $"pilot-{flight.BookingId}";
                if (flight.Latitude is null || flight.Longitude is null)
                {
                    if (_markers.ContainsKey(id)) await RemoveAircraftMarker(id);
                    continue;
                }
                // A missing heading is sent as 0.
                await SetAircraftMarker(id, flight.Latitude.Value, flight.Longitude.Value,
                    flight.TrueHeading ?? 0, flight.AircraftType);
            }

            // The selection is sent again after this pass has added, moved or removed markers.
            await JS.InvokeVoidAsync("mapInterop.setSelected", MapId, _selectedMarkerId);

            await FollowSelectionAsync();

            StateHasChanged();
        }
        catch (Exception ex)
        {
            Log.Warn("Live map poll failed", ex);
        }
    }

    /// <summary>
    /// Maps the API's integer phase codes 0 to 10; null or any other value shows a dash.
    /// </summary>
    private static string ReportedPhaseLabel(int? phase) => phase switch
    {
        0  => "Cockpit Prep",
        1  => "Pushback",
        2  => "Taxi Out",
        3  => "Takeoff",
        4  => "Climb",
        5  => "Cruise",
        6  => "Descent",
        7  => "Approach",
        8  => "Final Approach",
        9  => "Landing",
        10 => "Taxi In",
        _  => "—"
    };

    /// <summary>
    /// The simulator's own phase enum has more states than the API codes, so it has its own
    /// mapping; unlisted values show "Unknown".
    /// </summary>
    private static string OwnPhaseLabel(FlightPhase phase) => phase switch
    {
        FlightPhase.OnBlocks       => "On Blocks",
        FlightPhase.Boarding       => "Boarding",
        FlightPhase.Pushback       => "Pushback",
        FlightPhase.TaxiOut        => "Taxi Out",
        FlightPhase.Takeoff        => "Takeoff",
        FlightPhase.Climb          => "Climb",
        FlightPhase.Cruise         => "Cruise",
        FlightPhase.Descent        => "Descent",
        FlightPhase.Approach       => "Approach",
        FlightPhase.FinalApproach  => "Final Approach",
        FlightPhase.Landing        => "Landing",
        FlightPhase.TaxiIn         => "Taxi In",
        FlightPhase.ArrivedAtGate  => "Arrived",
        FlightPhase.Deboarding     => "Deboarding",
        FlightPhase.Arrived        => "Flight Complete",
        FlightPhase.GoAround       => "Go Around",
        FlightPhase.Crashed        => "Crashed",
        _                          => "Unknown"
    };

    public async Task SetAircraftMarker(string id, double lat, double lng, double heading,
        string? aircraftType, bool isOwn = false)
    {
        await JS.InvokeVoidAsync("mapInterop.setMarker",
            MapId, id, lat, lng, heading, aircraftType, isOwn);
        // The position is recorded only after the interop call returns, so a failed call leaves
        // the old entry.
        _markers[id] = (lat, lng);
    }

    public async Task RemoveAircraftMarker(string id)
    {
        await JS.InvokeVoidAsync("mapInterop.removeMarker", MapId, id);
        _markers.Remove(id);
    }

    private async Task ResetView()
    {
        _following = false;
        await JS.InvokeVoidAsync("mapInterop.flyTo", MapId, DefaultLat, DefaultLng, DefaultZoom);
    }

    private async Task ToggleFollow()
    {
        _following = !_following;
        await FollowSelectionAsync();
    }

    private async Task FollowSelectionAsync()
    {
        // Pans only when following is on, something is selected and that marker has a known
        // position.
        if (_following && _selectedMarkerId != null && _markers.TryGetValue(_selectedMarkerId, out var pos))
            await JS.InvokeVoidAsync("mapInterop.panTo", MapId, pos.Lat, pos.Lng);
    }

    public async ValueTask DisposeAsync()
    {
        // Handlers are detached and the timer disposed before the map is destroyed, so
        // event-driven marker calls stop first.
        SimulatorDataService.DataChanged -= OnSimulatorDataChanged;
        ThemeService.OnThemeChanged -= OnThemeChanged;
        if (_pollTimer != null)
            await _pollTimer.DisposeAsync();
        _dotNetRef?.Dispose();
        await JS.InvokeVoidAsync("mapInterop.destroy", MapId);
    }
}
