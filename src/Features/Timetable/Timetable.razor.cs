/*
 * Renders an airline's scheduled flights as a departure board and lets the pilot filter them, open
 * a briefing panel for one flight, and book and dispatch it. The render tree is built by hand:
 * BuildRenderTree picks a page state, and helper methods fill in the header, toolbar, start hint,
 * board rows and dispatch panel. Data flows from OnInitializedAsync through LoadAirlinesAsync to
 * LoadFlightsAsync, which fills _flights, the callsign options and the per-flight aircraft
 * choices; departure and range filtering happen only on the client, through FilteredFlights. All
 * _dispatch fields belong to the single open panel: ToggleDispatch resets them,
 * LoadFromSimBriefAsync can prefill them, and HandleConfirmBookingAsync sends them when booking.
 * Application-service events either clear the page or reload airlines, and Dispose removes those
 * subscriptions.
 */
using System.Text.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using IxlaZa.Core.Navigation;
using IxlaZa.Core.Models;
using IxlaZa.Core.Helpers;
using IxlaZa.Core.Models.Api;
using IxlaZa.Core.Models.Enums;
using IxlaZa.Core.Models.Events;
using IxlaZa.Core.Services;
using IxlaZa.Shared.Components;

namespace IxlaZa.Features.Timetable;

/// <summary>
/// Displays the timetable of all available flights for the selected airline.
/// </summary>
public class Timetable : ComponentBase, IDisposable
{
    /// <summary>
    /// The framework sets these before OnInitializedAsync runs. SettingsService supplies the start
    /// preference and SimBrief settings, ApplicationService supplies login state, the pilot and
    /// dispatch, and TimetableService handles every timetable and booking request.
    /// </summary>
    [Inject]
    private ISettingsService SettingsService { get; set; }

    [Inject]
    private NavigationService NavigationService { get; set; }

    [Inject]
    private IApplicationService ApplicationService { get; set; }

    [Inject]
    private ITimetableService TimetableService { get; set; }

    /// <summary>
    /// Null until the first airline load finishes, and null again after logout. After a failed load
    /// it is an empty list; together with _error, this decides between the no-memberships message
    /// and the normal page.
    /// </summary>
    private List<Airline> _airlines;
    /// <summary>
    /// LoadAirlinesAsync keeps this in step with _selectedAirlineId. While it is null,
    /// LoadFlightsAsync does nothing and the Try Again button reloads airlines instead of flights.
    /// </summary>
    private Airline? _selectedAirline;
    /// <summary>
    /// Holds the server's full list for the current airline and callsign. The departure and range
    /// filters never remove entries from it; they only shape the FilteredFlights view.
    /// </summary>
    private List<TimetableFlight> _flights = new();
    /// <summary>
    /// A value of 0 means no choice has been made yet, so LoadAirlinesAsync falls back to the
    /// pilot's or the signed-in user's airline.
    /// </summary>
    private int _selectedAirlineId;
    /// <summary>
    /// Set from the start of LoadFlightsAsync until its finally block runs. While set, the board
    /// shows the spinner, the start hint is hidden and the callsign select is disabled.
    /// </summary>
    private bool _loading;
    /// <summary>
    /// When flights remain loaded, this message appears as a closable banner above them. When no
    /// flights are loaded, it appears as the failed-load state.
    /// </summary>
    private string? _error;
    /// <summary>
    /// Sent to GetFlightsAsync and then replaced by the callsign the result reports as selected. It
    /// is reset to null when the airline changes.
    /// </summary>
    private string? _selectedCallsign;
    /// <summary>
    /// An empty string means no departure filter. Otherwise it holds an ICAO code compared exactly
    /// against DepartureIcao.
    /// </summary>
    private string _filterDep = "";
    /// <summary>
    /// An empty string means all ranges. The other keys, "short", "med" and "long", must match the
    /// cases in MatchesRange.
    /// </summary>
    private string _filterRange = "";
    /// <summary>
    /// Options for the airline/callsign select, as returned by the last successful flight load. The
    /// select is not rendered while this list is empty.
    /// </summary>
    private List<CallsignOption> _availableCallsigns = new();

    // Departure-airport start preference: which timetable loads show
    private string? _currentAirportIcao;
    /// <summary>
    /// Set only by ApplyStartPreference. It is cleared by each of the hint's buttons and by a
    /// manual change of the departure filter.
    /// </summary>
    private bool _showStartHint;
    /// <summary>
    /// Lasts for the life of this component instance. Once set, ApplyStartPreference stops showing
    /// the hint even after later reloads.
    /// </summary>
    private bool _startHintDismissed;
    /// <summary>
    /// Starts true so the first flight load applies the start preference. Airline, callsign and
    /// user changes set it true again, while Refresh and filter changes leave it false so the
    /// pilot's own filter survives.
    /// </summary>
    private bool _applyStartOnLoad = true;

    /// <summary>
    /// Holds a flight id while that flight's booking request runs, and 0 otherwise. It works as a
    /// lock: HandleConfirmBookingAsync returns early while it is set, and the Select, SimBrief,
    /// Confirm and Cancel buttons are disabled.
    /// </summary>
    private int _bookingFlightId;
    /// <summary>
    /// Id of the flight whose dispatch panel is open, or 0 for none. Because there is one id, only
    /// one panel is open at a time, and every _dispatch field below belongs to it.
    /// </summary>
    private int _dispatchFlightId;
    /// <summary>
    /// A NetworkPicker key, converted by NetworkPicker.ToWireValue only when the dispatch request
    /// is built.
    /// </summary>
    private string _dispatchNetwork = "offline";
    /// <summary>
    /// The route, altitude, cost index and departure time are kept as typed. At booking, the
    /// altitude goes through ParseFlightLevel, the time through TimeSpan.TryParse, and the route
    /// and cost index are sent as text.
    /// </summary>
    private string _dispatchRoute = "";
    private string _dispatchAltitude = "";
    private string _dispatchCostIndex = "";
    private string _dispatchDepartureTime = "";
    /// <summary>
    /// Null stands for an empty input. The payload fields are sent as null so they can be left
    /// blank, as the panel's note invites.
    /// </summary>
    private int? _dispatchDurationMinutes;
    private int? _dispatchPassengers;
    private int? _dispatchHoldLuggagePax;
    private int? _dispatchCargo;
    /// <summary>
    /// SimBrief request options. The text fields are parsed only at booking, by ParseDouble or
    /// int.TryParse, and ToggleDispatch restores every default each time a panel opens.
    /// </summary>
    private bool _dispatchUseSimbrief;
    private bool _dispatchStoreSbPreferences;
    private bool _dispatchSbNavlog = true;
    private bool _dispatchSbEtops;
    private bool _dispatchSbStepclimbs;
    private bool _dispatchSbTlr;
    private bool _dispatchSbNotams;
    private bool _dispatchSbFirnot;
    private string _dispatchSbTaxiOut = "";
    private string _dispatchSbTaxiIn = "";
    private string _dispatchSbAddedFuel = "";
    private string _dispatchSbContPct = "";
    private string _dispatchSbResvRule = "";
    private string _dispatchSbAltnCount = "";
    private string _dispatchSbUnits = "kgs";
    /// <summary>
    /// Set while LoadFromSimBriefAsync is fetching. It disables the SimBrief button and shows its
    /// spinner.
    /// </summary>
    private bool _simbriefLoading;
    private string? _simbriefError;
    private const string NavigraphRequiredNote = "Link Navigraph in the web app under Settings → Integrations to generate SimBrief OFPs.";
    /// <summary>
    /// Message from the last failed booking or dispatch attempt. It is cleared when a panel opens
    /// or a new attempt starts.
    /// </summary>
    private string? _dispatchError;
    /// <summary>
    /// Maps a flight id to the chosen aircraft id. It is rebuilt on every flight load with each
    /// flight's first eligible aircraft, so earlier picks are lost; a flight missing from the map
    /// cannot be booked.
    /// </summary>
    private Dictionary<int, int> _selectedAircraftIds = new();

    /// <summary>
    /// These constants are passed to AddMarkupContent, which inserts them as raw markup without
    /// escaping, so each one must be complete markup on its own.
    /// </summary>
    private const string RefreshIconMarkup =
        "<svg class=\"btn-icon\" viewBox=\"0 0 24 24\" fill=\"none\" stroke=\"currentColor\" stroke-width=\"2\">" +
        "<polyline points=\"23 4 23 10 17 10\"></polyline>" +
        "<polyline points=\"1 20 1 14 7 14\"></polyline>" +
        "<path d=\"M3.51 9a9 9 0 0 1 14.85-3.36L23 10M1 14l4.64 4.36A9 9 0 0 0 20.49 15\"></path></svg>";

    private const string NotSignedInMarkup =
        "<div class=\"empty-state\"><svg class=\"empty-state-icon\" viewBox=\"0 0 24 24\" fill=\"none\" stroke=\"currentColor\" stroke-width=\"1.5\">" +
        "<path d=\"M22 16.92v3a2 2 0 0 1-2.18 2 19.79 19.79 0 0 1-8.63-3.07A19.5 19.5 0 0 1 4.69 12a19.79 19.79 0 0 1-3.07-8.67A2 2 0 0 1 3.6 1.26h3a2 2 0 0 1 2 1.72c.127.96.361 1.903.7 2.81a2 2 0 0 1-.45 2.11L7.91 8.83a16 16 0 0 0 6.26 6.26l1.94-1.94a2 2 0 0 1 2.11-.45c.907.339 1.85.573 2.81.7A2 2 0 0 1 22 16.92z\"></path></svg>" +
        "<div class=\"empty-state-title\">Not signed in</div>" +
        "<div class=\"empty-state-text\">Please sign in to view available flights.</div></div>";

    private const string NoMembershipsMarkup =
        "<div class=\"empty-state\"><svg class=\"empty-state-icon\" viewBox=\"0 0 24 24\" fill=\"none\" stroke=\"currentColor\" stroke-width=\"1.5\">" +
        "<path d=\"M17 21v-2a4 4 0 0 0-4-4H5a4 4 0 0 0-4 4v2\"></path>" +
        "<circle cx=\"9\" cy=\"7\" r=\"4\"></circle>" +
        "<path d=\"M23 21v-2a4 4 0 0 0-3-3.87\"></path>" +
        "<path d=\"M16 3.13a4 4 0 0 1 0 7.75\"></path></svg>" +
        "<div class=\"empty-state-title\">No airline memberships</div>" +
        "<div class=\"empty-state-text\">Your account has no airline memberships. Contact your virtual airline administrator.</div></div>";

    /// <summary>
    /// Holds only the inner shapes and the closing svg tag. Each caller prepends its own opening
    /// svg tag, which lets the error banner and the failed-load state give the icon different
    /// attributes.
    /// </summary>
    private const string AlertIconMarkup =
        "<circle cx=\"12\" cy=\"12\" r=\"10\"></circle>" +
        "<line x1=\"12\" y1=\"8\" x2=\"12\" y2=\"12\"></line>" +
        "<line x1=\"12\" y1=\"16\" x2=\"12.01\" y2=\"16\"></line></svg>";

    /// <summary>
    /// The header columns must stay in the same order as the columns RenderFlightRow writes for
    /// each flight.
    /// </summary>
    private const string BoardHeadMarkup =
        "<div class=\"fboard-head\">" +
        "<div class=\"fboard-col fboard-head-text fboard-col--time\">Time</div>" +
        "<div class=\"fboard-col fboard-head-text fboard-col--airport\">Destination</div>" +
        "<div class=\"fboard-col fboard-head-text fboard-col--flight\">Flight</div>" +
        "<div class=\"fboard-col fboard-head-text fboard-col--dist\">Distance</div>" +
        "<div class=\"fboard-col fboard-head-text\">Gate</div>" +
        "<div class=\"fboard-col fboard-head-text fboard-col--action--head\">Action</div></div>";

    /// <summary>
    /// Both airline flags read as false while no airline is selected. That keeps the SimBrief
    /// checkbox disabled and shows fuel in metric.
    /// </summary>
    private bool IsSimbriefLoading => _simbriefLoading;

    private bool NavigraphLinked => _selectedAirline?.NavigraphLinked ?? false;
    private bool ImperialUnits => _selectedAirline?.EnableImperialUnits ?? false;
    /// <summary>
    /// Covers only the departure and range filters, not the callsign. It decides whether the Clear
    /// buttons appear and which empty-state wording is used.
    /// </summary>
    private bool HasFilter => !string.IsNullOrEmpty(_filterDep) || !string.IsNullOrEmpty(_filterRange);

    /// <summary>Parses a free-text numeric SimBrief option, returning null when blank/invalid.</summary>
    private static double? ParseDouble(string? value)
        => double.TryParse(value, out var v) ? v : null;

    /// <summary>
    /// The ranges meet without a gap: 499 is "short", 500 and 1500 are "med", and 1501 is "long". A
    /// flight with no distance fails every named range but passes "" and any unknown key.
    /// </summary>
    private static bool MatchesRange(string range, int? nm) => range switch
    {
        "short" => nm.HasValue && nm < 500,
        "med" => nm.HasValue && nm >= 500 && nm <= 1500,
        "long" => nm.HasValue && nm > 1500,
        _ => true,
    };

    /// <summary>
    /// Uses the same boundaries as MatchesRange, so a distance's colour always agrees with the pill
    /// that would include it. It is called only with a known distance.
    /// </summary>
    private static string RangeCssClass(int nm) =>
        nm < 500 ? "fboard-dist--short" : nm <= 1500 ? "fboard-dist--med" : "fboard-dist--long";

    // Unique departure airports across all loaded flights (independent of the
    // active dep filter, so the selector always shows the full set)
    private IEnumerable<(string Icao, string Name)> DepAirports =>
        _flights.Select(f => (f.DepartureIcao, f.DepartureName))
                .Distinct()
                .OrderBy(a => a.DepartureName);

    // Flights after applying the client-side dep/range filters, soonest departure first
    private List<TimetableFlight> FilteredFlights => _flights
        .Where(f => (string.IsNullOrEmpty(_filterDep) || f.DepartureIcao == _filterDep)
                    && MatchesRange(_filterRange, f.DistanceNm))
        .OrderBy(f => f.DepartureTime)
        .ToList();

    /// <summary>
    /// Sequence numbers are fixed literals per source position so the diff can match frames from
    /// one render to the next. Each helper runs inside OpenRegion, which gives it its own numbering
    /// starting at 0 without clashing with the caller's numbers.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "timetable-page");

        // The header is rendered in every state, including logged out and while loading.
        builder.OpenRegion(2);
        RenderHeader(builder);
        builder.CloseRegion();

        // Logged-out is tested first, so no airline or flight data is rendered for a signed-out
        // session whatever the fields still hold.
        if (ApplicationService.ApplicationState == ApplicationState.LoggedOut)
        {
            builder.AddMarkupContent(3, NotSignedInMarkup);
        }
        else if ((_airlines == null || _airlines.Count == 0) && _error == null)
        {
            // Reached only when no airline list exists and no error is set. A failed airline load
            // sets _error, so it falls through to the toolbar and the failed-load state instead.
            builder.AddMarkupContent(4, NoMembershipsMarkup);
        }
        else
        {
            builder.OpenRegion(5);
            RenderToolbar(builder);
            builder.CloseRegion();

            // Hidden during a load, because that load may still change both _filterDep and the
            // hint through ApplyStartPreference.
            if (_showStartHint && !_loading)
            {
                builder.OpenRegion(6);
                RenderStartHint(builder);
                builder.CloseRegion();
            }

            // Shown only while flights are still listed. With no flights, RenderContent shows the
            // same error as a full failed-load state, so the message never appears twice.
            if (_error != null && _flights.Count > 0)
            {
                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "timetable-error-banner");
                builder.AddMarkupContent(9, "<svg viewBox=\"0 0 24 24\" fill=\"none\" stroke=\"currentColor\" stroke-width=\"2\">" + AlertIconMarkup);
                builder.AddContent(10, _error);
                builder.OpenElement(11, "button");
                builder.AddAttribute(12, "class", "timetable-error-close");
                // Clearing the message is enough: the event callback triggers a re-render, and the
                // banner condition then fails.
                builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _error = null));
                builder.AddContent(14, "✕");
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenRegion(15);
            RenderContent(builder);
            builder.CloseRegion();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Writes the page title. Once an airline is selected and no load is running, it adds a
    /// filtered-count badge and a Refresh button on the right.
    /// </summary>
    private void RenderHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "subpage-header");
        builder.AddMarkupContent(2, "<div class=\"subpage-header-left\"><div class=\"subpage-eyebrow\">Available Flights</div><h1 class=\"subpage-title\">Timetable</h1></div>");

        if (_selectedAirline != null && !_loading)
        {
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "subpage-header-right");

            if (_flights.Count > 0)
            {
                builder.OpenElement(5, "span");
                builder.AddAttribute(6, "class", "timetable-count");
                // FilteredFlights is recomputed on each read. For example, 40 loaded flights with
                // the "short" pill leaving 12 shows "12 of 40".
                builder.AddContent(7, $"{FilteredFlights.Count} of {_flights.Count}");
                builder.CloseElement();
            }

            builder.OpenElement(8, "button");
            builder.AddAttribute(9, "class", "btn btn--outline");
            // Refresh reloads with the current airline and callsign. Because _applyStartOnLoad is
            // already false, the pilot's current departure filter is kept.
            builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadFlightsAsync));
            builder.AddAttribute(11, "disabled", _loading);
            builder.AddMarkupContent(12, RefreshIconMarkup + " Refresh");
            builder.CloseElement();

            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Builds the banner with three filter groups: the callsign select (only when options exist),
    /// the departure-airport select and the range pills, plus a Clear button while any filter is
    /// set.
    /// </summary>
    private void RenderToolbar(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "departures-banner");
        builder.AddMarkupContent(2, "<div class=\"departures-banner-title\"><i class=\"fa-solid fa-plane-departure departures-banner-icon\"></i> Departures</div>");

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "timetable-toolbar");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "timetable-filters");

        if (_availableCallsigns.Count > 0)
        {
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "timetable-filter-group");
            builder.AddMarkupContent(9, "<label class=\"timetable-filter-label\">Airline</label>");
            builder.OpenElement(10, "select");
            builder.AddAttribute(11, "class", "timetable-select timetable-select--dark");
            // Disabled while loading, because OnCallsignChanged starts a new flight load and a
            // second load must not start before the first finishes.
            builder.AddAttribute(12, "value", _selectedCallsign);
            builder.AddAttribute(13, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnCallsignChanged));
            builder.AddAttribute(14, "disabled", _loading);
            foreach (var option in _availableCallsigns)
            {
                builder.OpenElement(15, "option");
                builder.AddAttribute(16, "value", option.Key);
                // Each option shows the server's name with its count in brackets, and its value is
                // the option key passed back to GetFlightsAsync.
                builder.AddContent(17, $"{option.DisplayName} ({option.Count})");
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(18, "<div class=\"timetable-filter-sep\"></div>");
        }

        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "timetable-filter-group");
        builder.AddMarkupContent(21, "<label class=\"timetable-filter-label\">From</label>");
        builder.OpenElement(22, "select");
        builder.AddAttribute(23, "class", "timetable-select timetable-select--dark");
        // CreateBinder together with SetUpdatesAttributeName is the pattern that @bind produces:
        // the value is formatted from the field, a change writes the field back, and the renderer
        // records that the browser already changed the value.
        builder.AddAttribute(24, "value", BindConverter.FormatValue(_filterDep));
        builder.AddAttribute(25, "onchange", EventCallback.Factory.CreateBinder(this, (string value) =>
        {
            _filterDep = value;
            // Picking an airport by hand also hides the start hint through OnDepFilterChanged.
            OnDepFilterChanged();
        }, _filterDep));
        builder.SetUpdatesAttributeName("value");
        builder.OpenElement(26, "option");
        // Adds a bare value attribute, so choosing this option yields an empty string, which
        // FilteredFlights treats as no departure filter.
        builder.AddAttribute(27, "value");
        builder.AddContent(28, "All airports");
        builder.CloseElement();
        // Built from all loaded flights rather than the filtered list, so choosing one airport
        // does not remove the others from the select.
        foreach (var airport in DepAirports)
        {
            builder.OpenElement(29, "option");
            builder.AddAttribute(30, "value", airport.Icao);
            builder.AddContent(31, $"{airport.Name} ({airport.Icao})");
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(32, "<div class=\"timetable-filter-sep\"></div>");

        builder.OpenElement(33, "div");
        builder.AddAttribute(34, "class", "timetable-filter-group");
        builder.AddMarkupContent(35, "<label class=\"timetable-filter-label\">Range</label>");
        builder.OpenElement(36, "div");
        builder.AddAttribute(37, "class", "timetable-range-pills");

        // Each pill gets its own region because RenderRangePill numbers its frames from 0 every
        // time it is called.
        builder.OpenRegion(38);
        RenderRangePill(builder, "", "All");
        builder.CloseRegion();
        builder.OpenRegion(39);
        RenderRangePill(builder, "short", "Short <500nm");
        builder.CloseRegion();
        builder.OpenRegion(40);
        RenderRangePill(builder, "med", "Medium 500–1500nm");
        builder.CloseRegion();
        builder.OpenRegion(41);
        RenderRangePill(builder, "long", "Long >1500nm");
        builder.CloseRegion();

        builder.CloseElement();
        builder.CloseElement();

        if (HasFilter)
        {
            builder.OpenElement(42, "button");
            builder.AddAttribute(43, "class", "btn btn--ghost btn--ghost--dark");
            builder.AddAttribute(44, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearFilters));
            builder.AddContent(45, "Clear");
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// The pill whose key equals _filterRange gets the active class. The "" key, labelled All, is
    /// active when no range filter is set.
    /// </summary>
    private void RenderRangePill(RenderTreeBuilder builder, string range, string label)
    {
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "class", "range-pill " + (_filterRange == range ? "range-pill--active" : ""));
        // The lambda captures this pill's key. A click changes only the client filter; the
        // re-render recomputes FilteredFlights without calling the server.
        builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _filterRange = range));
        builder.AddContent(3, label);
        builder.CloseElement();
    }

    /// <summary>
    /// Reached only while _showStartHint is true, which ApplyStartPreference allows only when
    /// _currentAirportIcao is non-empty and some flight departs from it.
    /// </summary>
    private void RenderStartHint(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "timetable-start-hint");
        builder.AddMarkupContent(2, "<i class=\"fa-solid fa-location-dot timetable-start-hint-icon\"></i>");

        builder.OpenElement(3, "span");
        builder.AddContent(4, "You're at ");
        builder.OpenElement(5, "strong");
        builder.AddAttribute(6, "class", "timetable-start-hint-icao");
        builder.AddContent(7, _currentAirportIcao);
        builder.CloseElement();
        builder.AddContent(8, ", so we're showing flights from there. Flying from somewhere else?");
        builder.CloseElement();

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "timetable-start-hint-actions");

        builder.OpenElement(11, "button");
        builder.AddAttribute(12, "class", "btn btn--ghost btn--sm");
        // Keep saves "current" and Show full timetable saves "all" as the stored preference. The
        // close button only hides the hint for this visit.
        builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ChooseStart("current")));
        builder.AddContent(14, $"Keep {_currentAirportIcao}");
        builder.CloseElement();

        builder.OpenElement(15, "button");
        builder.AddAttribute(16, "class", "btn btn--accent btn--sm");
        builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ChooseStart("all")));
        builder.AddContent(18, "Show full timetable");
        builder.CloseElement();

        builder.OpenElement(19, "button");
        builder.AddAttribute(20, "class", "timetable-error-close");
        builder.AddAttribute(21, "title", "Dismiss");
        builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DismissStartHint));
        builder.AddContent(23, "✕");
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Checks four states in order and returns after the first that applies: loading, failed load
    /// with nothing listed, nothing left after filtering, and the board itself.
    /// </summary>
    private void RenderContent(RenderTreeBuilder builder)
    {
        if (_loading)
        {
            builder.AddMarkupContent(0, "<div class=\"timetable-loading\"><div class=\"timetable-spinner\"></div><span>Loading timetable&hellip;</span></div>");
            return;
        }

        // Reached after a failed load, because LoadFlightsAsync and OnStateChanged clear _flights
        // whenever they set an error or log out.
        if (_error != null && _flights.Count == 0)
        {
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "empty-state");
            builder.AddMarkupContent(3, "<svg class=\"empty-state-icon\" viewBox=\"0 0 24 24\" fill=\"none\" stroke=\"currentColor\" stroke-width=\"1.5\">" + AlertIconMarkup);
            builder.AddMarkupContent(4, "<div class=\"empty-state-title\">Failed to load timetable</div>");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "empty-state-text");
            builder.AddContent(7, _error);
            builder.CloseElement();
            builder.OpenElement(8, "button");
            builder.AddAttribute(9, "class", "btn btn--accent");
            // Without an airline it was the airline list that failed, so that is loaded again.
            builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _selectedAirline is null ? LoadAirlinesAsync() : LoadFlightsAsync()));
            builder.AddContent(11, "Try Again");
            builder.CloseElement();
            builder.CloseElement();
            return;
        }

        // Computed once here and reused for both the empty check and the rows, so the filter and
        // sort run a single time in this method.
        var flights = FilteredFlights;
        if (flights.Count == 0)
        {
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "empty-state");
            builder.AddMarkupContent(14, "<svg class=\"empty-state-icon\" viewBox=\"0 0 24 24\" fill=\"none\" stroke=\"currentColor\" stroke-width=\"1.5\"><circle cx=\"11\" cy=\"11\" r=\"8\"></circle><line x1=\"21\" y1=\"21\" x2=\"16.65\" y2=\"16.65\"></line></svg>");
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "empty-state-title");
            // With a filter set, the empty list is blamed on the filter and a Clear filters button
            // is offered; without one, the airline simply has no flights.
            builder.AddContent(17, HasFilter ? "No matching flights" : "No flights available");
            builder.CloseElement();
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "empty-state-text");
            builder.AddContent(20, HasFilter
                ? "Try adjusting your filters."
                : "There are no available flights for this airline at the moment.");
            builder.CloseElement();
            if (HasFilter)
            {
                builder.OpenElement(21, "button");
                builder.AddAttribute(22, "class", "btn btn--outline");
                builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearFilters));
                builder.AddContent(24, "Clear filters");
                builder.CloseElement();
            }
            builder.CloseElement();
            return;
        }

        builder.OpenElement(25, "div");
        builder.AddAttribute(26, "class", "fboard");
        builder.AddMarkupContent(27, BoardHeadMarkup);
        // Rows are wrapped in regions with no keys, so the diff matches them by position when the
        // filtered list changes.
        foreach (var flight in flights)
        {
            builder.OpenRegion(28);
            RenderFlightRow(builder, flight);
            builder.CloseRegion();
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Writes one board row. If this flight's panel is open, it writes the dispatch panel directly
    /// after the row as a sibling inside the board.
    /// </summary>
    private void RenderFlightRow(RenderTreeBuilder builder, TimetableFlight flight)
    {
        // A row can be dispatching without booking (panel open, idle) or both at once (Confirm
        // pressed). isBooking only adds spinners.
        var isDispatching = _dispatchFlightId == flight.Id;
        var isBooking = _bookingFlightId == flight.Id;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "fboard-row " + (isDispatching ? "fboard-row--booking" : ""));

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "fboard-col fboard-col--time");
        if (flight.DepartureTime.HasValue)
        {
            builder.OpenElement(4, "span");
            builder.AddAttribute(5, "class", "fboard-time");
            // The stored time is formatted as HH:mm with no time-zone conversion; the label beside
            // it says UTC. A flight with no time shows a dash.
            builder.AddContent(6, flight.DepartureTime.Value.ToString("HH:mm"));
            builder.CloseElement();
            builder.AddMarkupContent(7, "<span class=\"fboard-tz\">UTC</span>");
        }
        else
        {
            builder.AddMarkupContent(8, "<span class=\"fboard-time fboard-time--na\">—</span>");
        }
        builder.CloseElement();

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "fboard-col fboard-col--airport");
        builder.OpenElement(11, "span");
        builder.AddAttribute(12, "class", "fboard-icao");
        builder.AddContent(13, flight.ArrivalName);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "fboard-col fboard-col--flight");
        builder.OpenElement(16, "span");
        builder.AddAttribute(17, "class", "fboard-fnum");
        builder.AddContent(18, flight.FlightNumber);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "fboard-col fboard-col--dist");
        if (flight.DistanceNm.HasValue)
        {
            builder.OpenElement(21, "span");
            builder.AddAttribute(22, "class", "fboard-dist " + RangeCssClass(flight.DistanceNm.Value));
            builder.AddContent(23, $"{flight.DistanceNm} nm");
            builder.CloseElement();
        }
        else
        {
            builder.AddMarkupContent(24, "<span class=\"fboard-time fboard-time--na\">—</span>");
        }
        builder.CloseElement();

        builder.OpenElement(25, "div");
        builder.AddAttribute(26, "class", "fboard-col fboard-col--gate");
        builder.OpenElement(27, "span");
        builder.AddAttribute(28, "class", "fboard-gate");
        builder.AddContent(29, flight.DepartureGate ?? "—");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(30, "div");
        builder.AddAttribute(31, "class", "fboard-col fboard-col--action");
        // A flight with no eligible aircraft gets no Select button, so its panel can never open.
        // RenderBriefingGrid relies on this when it reads EligibleAircraft[0].
        if (flight.EligibleAircraft.Count == 0)
        {
            builder.AddMarkupContent(32, "<span class=\"fboard-no-aircraft\">No aircraft</span>");
        }
        else
        {
            builder.OpenElement(33, "button");
            builder.AddAttribute(34, "class", "btn btn--accent btn--sm");
            builder.AddAttribute(35, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleDispatch(flight)));
            // Disabled during any booking, not just this row's, so no other panel can open while
            // _bookingFlightId holds the lock.
            builder.AddAttribute(36, "disabled", _bookingFlightId != 0);
            if (isBooking)
                builder.AddMarkupContent(37, "<span class=\"btn-spinner\"></span>");
            // Pressing Select on the open row calls ToggleDispatch again, which closes the panel;
            // the label changes to match.
            builder.AddContent(38, isDispatching ? "Cancel" : "Select");
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.CloseElement();

        if (isDispatching)
        {
            builder.OpenRegion(39);
            RenderDispatchPanel(builder, flight, isBooking);
            builder.CloseRegion();
        }
    }

    /// <summary>
    /// Lays out the briefing for one flight: a header with the route badge and SimBrief button,
    /// remarks, the briefing grid, payload inputs, the SimBrief checkbox and options, the booking
    /// error and the Confirm/Cancel actions.
    /// </summary>
    private void RenderDispatchPanel(RenderTreeBuilder builder, TimetableFlight flight, bool isBooking)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "fboard-dispatch");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "fboard-dispatch-inner");

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "briefing-header");
        builder.AddMarkupContent(6, "<span class=\"briefing-title\">Pre-Flight Briefing</span>");
        builder.OpenElement(7, "span");
        builder.AddAttribute(8, "class", "briefing-route-badge");
        builder.AddContent(9, $"{flight.DepartureIcao} → {flight.ArrivalIcao}");
        builder.CloseElement();
        builder.OpenElement(10, "button");
        builder.AddAttribute(11, "class", "btn btn--simbrief btn--sm");
        builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => LoadFromSimBriefAsync(flight)));
        // Blocked while an OFP fetch is running or any booking is in progress, so a fetch cannot
        // overwrite fields that a booking is sending.
        builder.AddAttribute(13, "disabled", IsSimbriefLoading || _bookingFlightId != 0);
        if (IsSimbriefLoading)
            builder.AddMarkupContent(14, "<span class=\"btn-spinner\"></span>");
        builder.AddContent(15, "Load SimBrief OFP");
        builder.CloseElement();
        builder.CloseElement();

        // Set by LoadFromSimBriefAsync for a missing username, a route mismatch, an invalid
        // response or a failed request.
        if (_simbriefError != null)
        {
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "dispatch-error");
            builder.AddContent(18, _simbriefError);
            builder.CloseElement();
        }

        if (!string.IsNullOrWhiteSpace(flight.Remarks))
        {
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "booking-remarks");
            builder.AddMarkupContent(21, "<span class=\"booking-remarks-label\">Remarks</span>");
            builder.OpenElement(22, "span");
            builder.AddAttribute(23, "class", "booking-remarks-text");
            builder.AddContent(24, flight.Remarks);
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenRegion(25);
        RenderBriefingGrid(builder, flight);
        builder.CloseRegion();

        builder.AddMarkupContent(26, "<div class=\"dispatch-panel-subtitle\">Payload <span class=\"dispatch-panel-subtitle-note\">(leave blank to auto-generate)</span></div>");
        builder.OpenElement(27, "div");
        builder.AddAttribute(28, "class", "briefing-grid");
        builder.OpenRegion(29);
        // The payload inputs have a minimum of 0 and no maximum or placeholder. Clearing an input
        // stores null, which the dispatch request sends as is.
        RenderNumberInput(builder, "Passengers", "0", null, null, _dispatchPassengers, v => _dispatchPassengers = v);
        builder.CloseRegion();
        builder.OpenRegion(30);
        RenderNumberInput(builder, "Hold Luggage Pax", "0", null, null, _dispatchHoldLuggagePax, v => _dispatchHoldLuggagePax = v);
        builder.CloseRegion();
        builder.OpenRegion(31);
        RenderNumberInput(builder, "Cargo (kg)", "0", null, null, _dispatchCargo, v => _dispatchCargo = v);
        builder.CloseRegion();
        builder.CloseElement();

        builder.OpenElement(32, "div");
        builder.AddAttribute(33, "class", "dispatch-panel-subtitle");
        builder.OpenElement(34, "label");
        builder.AddAttribute(35, "class", "briefing-checkbox");
        builder.OpenElement(36, "input");
        builder.AddAttribute(37, "type", "checkbox");
        builder.AddAttribute(38, "checked", _dispatchUseSimbrief);
        // Disabled without a linked Navigraph account. ToggleDispatch resets the flag to false on
        // every panel open, so it starts unchecked either way.
        builder.AddAttribute(39, "disabled", !NavigraphLinked);
        // For a checkbox, the change event's value is a bool, which is why the direct cast works.
        builder.AddAttribute(40, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => _dispatchUseSimbrief = (bool)(e.Value ?? false)));
        builder.CloseElement();
        builder.AddContent(41, " Generate via SimBrief");
        builder.CloseElement();
        builder.CloseElement();

        if (!NavigraphLinked)
        {
            builder.OpenElement(42, "div");
            builder.AddAttribute(43, "class", "simbrief-locked-note");
            builder.AddContent(44, NavigraphRequiredNote);
            builder.CloseElement();
        }

        // The options are shown only when the checkbox is ticked. HandleConfirmBookingAsync still
        // sends SbOptions either way, together with the UseSimbrief flag.
        if (_dispatchUseSimbrief)
        {
            builder.OpenRegion(45);
            RenderSimBriefOptions(builder);
            builder.CloseRegion();
        }

        if (_dispatchError != null)
        {
            builder.OpenElement(46, "div");
            builder.AddAttribute(47, "class", "dispatch-error");
            builder.AddContent(48, _dispatchError);
            builder.CloseElement();
        }

        builder.OpenElement(49, "div");
        builder.AddAttribute(50, "class", "fboard-dispatch-actions");
        builder.OpenElement(51, "button");
        builder.AddAttribute(52, "class", "btn btn--accent");
        // The lambda captures this row's flight, so the booking always uses the flight whose panel
        // is open.
        builder.AddAttribute(53, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleConfirmBookingAsync(flight)));
        builder.AddAttribute(54, "disabled", _bookingFlightId != 0);
        if (isBooking)
            builder.AddMarkupContent(55, "<span class=\"btn-spinner\"></span>");
        builder.AddContent(56, "Confirm Booking");
        builder.CloseElement();
        builder.OpenElement(57, "button");
        builder.AddAttribute(58, "class", "btn btn--ghost");
        // Cancel works by toggling the same flight, which only sets _dispatchFlightId to 0. The
        // form values are replaced the next time a panel opens.
        builder.AddAttribute(59, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleDispatch(flight)));
        builder.AddAttribute(60, "disabled", _bookingFlightId != 0);
        builder.AddContent(61, "Cancel");
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Lays out the aircraft choice and its state, cruise altitude, cost index, network, departure
    /// time, duration and route. Every input writes straight into a _dispatch field.
    /// </summary>
    private void RenderBriefingGrid(RenderTreeBuilder builder, TimetableFlight flight)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "briefing-grid");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "briefing-field");
        builder.AddMarkupContent(4, "<label class=\"briefing-label\">Aircraft</label>");
        // A select appears only when there is a real choice; a single aircraft is shown as plain
        // text.
        if (flight.EligibleAircraft.Count > 1)
        {
            builder.OpenElement(5, "select");
            builder.AddAttribute(6, "class", "fboard-aircraft-select");
            // Shows the aircraft stored in _selectedAircraftIds, or 0 when the flight has no
            // entry; 0 matches no option.
            builder.AddAttribute(7, "value", GetSelectedAircraftId(flight.Id));
            builder.AddAttribute(8, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this,
                e => SetSelectedAircraftId(flight.Id, int.Parse(e.Value!.ToString()!))));
            foreach (var aircraft in flight.EligibleAircraft)
            {
                builder.OpenElement(9, "option");
                builder.AddAttribute(10, "value", aircraft.Id);
                builder.AddContent(11, $"{aircraft.Registration} – {aircraft.Name}");
                builder.CloseElement();
            }
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(12, "span");
            builder.AddAttribute(13, "class", "briefing-value");
            builder.AddContent(14, $"{flight.EligibleAircraft[0].Registration} – {flight.EligibleAircraft[0].Name}");
            builder.CloseElement();
        }
        builder.CloseElement();

        // Taken from the aircraft that GetSelectedAircraft resolves, so changing the select also
        // changes the state shown. The block is left out when that aircraft has no state.
        var state = GetSelectedAircraft(flight)?.State;
        if (state != null)
        {
            builder.OpenRegion(15);
            RenderAircraftState(builder, state);
            builder.CloseRegion();
        }

        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "briefing-field");
        builder.AddMarkupContent(18, "<label class=\"briefing-label\">Cruise Altitude</label>");
        builder.OpenElement(19, "input");
        builder.AddAttribute(20, "class", "briefing-input");
        builder.AddAttribute(21, "type", "text");
        builder.AddAttribute(22, "placeholder", "e.g. FL340");
        builder.AddAttribute(23, "value", BindConverter.FormatValue(_dispatchAltitude));
        builder.AddAttribute(24, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _dispatchAltitude = value, _dispatchAltitude));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(25, "div");
        builder.AddAttribute(26, "class", "briefing-field");
        builder.AddMarkupContent(27, "<label class=\"briefing-label\">Cost Index</label>");
        builder.OpenElement(28, "input");
        builder.AddAttribute(29, "class", "briefing-input briefing-input--sm");
        builder.AddAttribute(30, "type", "text");
        builder.AddAttribute(31, "placeholder", "e.g. 20");
        builder.AddAttribute(32, "value", BindConverter.FormatValue(_dispatchCostIndex));
        builder.AddAttribute(33, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _dispatchCostIndex = value, _dispatchCostIndex));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(34, "div");
        builder.AddAttribute(35, "class", "briefing-field");
        builder.AddMarkupContent(36, "<label class=\"briefing-label\">Network</label>");
        builder.OpenComponent<NetworkPicker>(37);
        // The picker owns how networks are shown. This component only stores the key it reports
        // through ValueChanged.
        builder.AddComponentParameter(38, "Value", _dispatchNetwork);
        builder.AddComponentParameter(39, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _dispatchNetwork = value));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "briefing-field");
        builder.AddMarkupContent(42, "<label class=\"briefing-label\">Departure Time (UTC)</label>");
        builder.OpenElement(43, "input");
        builder.AddAttribute(44, "class", "briefing-input");
        builder.AddAttribute(45, "type", "time");
        // A time input reports text such as "14:30", which HandleConfirmBookingAsync later parses
        // with TimeSpan.TryParse. ToggleDispatch seeds it in the same HH:mm form.
        builder.AddAttribute(46, "value", _dispatchDepartureTime);
        builder.AddAttribute(47, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => _dispatchDepartureTime = e.Value?.ToString() ?? string.Empty));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenRegion(48);
        // The range 1 to 1440 covers up to one day in minutes. LoadFromSimBriefAsync can also fill
        // this field from the OFP's en-route time.
        RenderNumberInput(builder, "Est. Duration (min)", "1", "1440", "e.g. 130", _dispatchDurationMinutes, v => _dispatchDurationMinutes = v);
        builder.CloseRegion();

        builder.OpenElement(49, "div");
        builder.AddAttribute(50, "class", "briefing-field briefing-field--full");
        builder.AddMarkupContent(51, "<label class=\"briefing-label\">Route</label>");
        builder.OpenElement(52, "input");
        builder.AddAttribute(53, "class", "briefing-input briefing-input--route");
        builder.AddAttribute(54, "type", "text");
        builder.AddAttribute(55, "placeholder", "DCT ...");
        builder.AddAttribute(56, "value", BindConverter.FormatValue(_dispatchRoute));
        builder.AddAttribute(57, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _dispatchRoute = value, _dispatchRoute));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Shows only the state fields that are present. A leftover-fuel warning sits below the list,
    /// outside the item container.
    /// </summary>
    private void RenderAircraftState(RenderTreeBuilder builder, AircraftState state)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "briefing-field briefing-field--full");
        builder.AddMarkupContent(2, "<label class=\"briefing-label\">Aircraft State</label>");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "acstate");

        if (state.LocationLabel != null)
        {
            builder.OpenRegion(5);
            RenderStateItem(builder, "Location", state.LocationLabel);
            builder.CloseRegion();
        }

        if (state.FuelKg.HasValue)
        {
            builder.OpenRegion(6);
            // WeightFormatter receives kilograms and the airline's imperial flag, so the unit
            // shown follows the airline, not the SimBrief units select.
            RenderStateItem(builder, "Fuel", WeightFormatter.Format(state.FuelKg.Value, ImperialUnits));
            builder.CloseRegion();
        }

        if (state.AirframeHoursLabel != null)
        {
            builder.OpenRegion(7);
            // The airframe entry appears only when the hours label exists, and it shows
            // TotalCycles alongside the hours.
            RenderStateItem(builder, "Airframe", $"{state.AirframeHoursLabel} h · {state.TotalCycles} cyc");
            builder.CloseRegion();
        }

        if (state.LastFlightLabel != null)
        {
            builder.OpenRegion(8);
            RenderStateItem(builder, "Last flight", state.LastFlightLabel);
            builder.CloseRegion();
        }

        builder.CloseElement();

        if (state.HasLeftoverFuel)
            builder.AddMarkupContent(9, "<div class=\"acstate-warning\">Aircraft has not been refuelled since its last flight.</div>");

        builder.CloseElement();
    }

    /// <summary>
    /// Static because it reads no component state. Each call runs inside the caller's region, so
    /// its sequence numbers can start at 0.
    /// </summary>
    private static void RenderStateItem(RenderTreeBuilder builder, string key, string value)
    {
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", "acstate-item");
        builder.OpenElement(2, "span");
        builder.AddAttribute(3, "class", "acstate-key");
        builder.AddContent(4, key);
        builder.CloseElement();
        builder.OpenElement(5, "span");
        builder.AddAttribute(6, "class", "acstate-val");
        builder.AddContent(7, value);
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Shared by the payload and duration inputs. The min and max values are only HTML attributes:
    /// the change handler stores any integer that parses.
    /// </summary>
    private void RenderNumberInput(RenderTreeBuilder builder, string label, string min, string? max, string? placeholder, int? value, Action<int?> setValue)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "briefing-field");
        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "class", "briefing-label");
        builder.AddContent(4, label);
        builder.CloseElement();
        builder.OpenElement(5, "input");
        builder.AddAttribute(6, "class", "briefing-input briefing-input--sm");
        builder.AddAttribute(7, "type", "number");
        builder.AddAttribute(8, "min", min);
        if (max != null)
            builder.AddAttribute(9, "max", max);
        if (placeholder != null)
            builder.AddAttribute(10, "placeholder", placeholder);
        // Null is written as an empty string so a cleared field stays blank after the re-render.
        builder.AddAttribute(11, "value", value?.ToString() ?? "");
        builder.AddAttribute(12, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this,
            e => setValue(int.TryParse(e.Value?.ToString(), out var n) ? n : null)));
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Renders the SimBrief request options: toggle pills, free-text numeric fields, the units
    /// select and a checkbox for saving these settings on the server.
    /// </summary>
    private void RenderSimBriefOptions(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "dispatch-pills");
        builder.OpenRegion(2);
        // Each toggle flips its own field; the re-render that follows the click updates the pill's
        // active class.
        RenderDispatchPill(builder, "Navlog", _dispatchSbNavlog, () => _dispatchSbNavlog = !_dispatchSbNavlog);
        builder.CloseRegion();
        builder.OpenRegion(3);
        RenderDispatchPill(builder, "ETOPS", _dispatchSbEtops, () => _dispatchSbEtops = !_dispatchSbEtops);
        builder.CloseRegion();
        builder.OpenRegion(4);
        RenderDispatchPill(builder, "Stepclimbs", _dispatchSbStepclimbs, () => _dispatchSbStepclimbs = !_dispatchSbStepclimbs);
        builder.CloseRegion();
        builder.OpenRegion(5);
        RenderDispatchPill(builder, "TLR", _dispatchSbTlr, () => _dispatchSbTlr = !_dispatchSbTlr);
        builder.CloseRegion();
        builder.OpenRegion(6);
        RenderDispatchPill(builder, "NOTAMs", _dispatchSbNotams, () => _dispatchSbNotams = !_dispatchSbNotams);
        builder.CloseRegion();
        builder.OpenRegion(7);
        RenderDispatchPill(builder, "FIR NOTAMs", _dispatchSbFirnot, () => _dispatchSbFirnot = !_dispatchSbFirnot);
        builder.CloseRegion();
        builder.CloseElement();

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "briefing-grid");
        builder.OpenRegion(10);
        // These fields store raw text. ParseDouble turns them into numbers only when the dispatch
        // request is built, so invalid text is simply sent as null.
        RenderSimBriefInput(builder, "Taxi Out (min)", _dispatchSbTaxiOut, v => _dispatchSbTaxiOut = v);
        builder.CloseRegion();
        builder.OpenRegion(11);
        RenderSimBriefInput(builder, "Taxi In (min)", _dispatchSbTaxiIn, v => _dispatchSbTaxiIn = v);
        builder.CloseRegion();
        builder.OpenRegion(12);
        RenderSimBriefInput(builder, "Extra Fuel", _dispatchSbAddedFuel, v => _dispatchSbAddedFuel = v);
        builder.CloseRegion();
        builder.OpenRegion(13);
        RenderSimBriefInput(builder, "Contingency %", _dispatchSbContPct, v => _dispatchSbContPct = v);
        builder.CloseRegion();
        builder.OpenRegion(14);
        RenderSimBriefInput(builder, "Reserve (min)", _dispatchSbResvRule, v => _dispatchSbResvRule = v);
        builder.CloseRegion();
        builder.OpenRegion(15);
        RenderSimBriefInput(builder, "Alternates", _dispatchSbAltnCount, v => _dispatchSbAltnCount = v);
        builder.CloseRegion();

        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "briefing-field");
        builder.AddMarkupContent(18, "<label class=\"briefing-label\">Units</label>");
        builder.OpenElement(19, "select");
        builder.AddAttribute(20, "class", "briefing-input briefing-input--sm");
        // Only "kgs" and "lbs" can be chosen, and ToggleDispatch resets the value to "kgs".
        builder.AddAttribute(21, "value", BindConverter.FormatValue(_dispatchSbUnits));
        builder.AddAttribute(22, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _dispatchSbUnits = value, _dispatchSbUnits));
        builder.SetUpdatesAttributeName("value");
        builder.OpenElement(23, "option");
        builder.AddAttribute(24, "value", "kgs");
        builder.AddContent(25, "kg");
        builder.CloseElement();
        builder.OpenElement(26, "option");
        builder.AddAttribute(27, "value", "lbs");
        builder.AddContent(28, "lbs");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(29, "label");
        builder.AddAttribute(30, "class", "briefing-checkbox");
        builder.OpenElement(31, "input");
        builder.AddAttribute(32, "type", "checkbox");
        builder.AddAttribute(33, "checked", _dispatchStoreSbPreferences);
        builder.AddAttribute(34, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => _dispatchStoreSbPreferences = (bool)(e.Value ?? false)));
        builder.CloseElement();
        builder.AddContent(35, " Save these SimBrief settings for next dispatch");
        builder.CloseElement();
    }

    /// <summary>
    /// Setting type="button" keeps the pill from acting as a submit button if the panel is ever
    /// placed inside a form.
    /// </summary>
    private void RenderDispatchPill(RenderTreeBuilder builder, string label, bool active, Action toggle)
    {
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "type", "button");
        builder.AddAttribute(2, "class", "dispatch-pill " + (active ? "dispatch-pill--active" : ""));
        builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, toggle));
        builder.AddContent(4, label);
        builder.CloseElement();
    }

    /// <summary>
    /// The input has no type attribute, so the browser treats it as free text; the raw string goes
    /// to setValue unchanged.
    /// </summary>
    private void RenderSimBriefInput(RenderTreeBuilder builder, string label, string value, Action<string> setValue)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "briefing-field");
        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "class", "briefing-label");
        builder.AddContent(4, label);
        builder.CloseElement();
        builder.OpenElement(5, "input");
        builder.AddAttribute(6, "class", "briefing-input briefing-input--sm");
        builder.AddAttribute(7, "value", value);
        builder.AddAttribute(8, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => setValue(e.Value?.ToString() ?? string.Empty)));
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Subscribes before the logged-out check, so a later sign-in still reaches OnUserChanged and
    /// loads airlines. Dispose removes both handlers.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        ApplicationService.ApplicationStateChanged += OnStateChanged;
        ApplicationService.UserChanged += OnUserChanged;
        if (ApplicationService.ApplicationState == ApplicationState.LoggedOut)
            return;
        await LoadAirlinesAsync();
    }

    private async Task LoadAirlinesAsync()
    {
        // Clears the error first, so a Try Again that succeeds removes the failed-load state.
        _error = null;
        try
        {
            _airlines = await TimetableService.GetAirlinesAsync();

            // The current selection wins, then the pilot's airline, then the user's active
            // airline. For example, with no selection, no pilot and ActiveAirlineId 7 against
            // airlines [3, 7], airline 7 is chosen.
            var preferredAirlineId = _selectedAirlineId != 0
                ? _selectedAirlineId
                : ApplicationService.Pilot?.Airline.Id ?? ApplicationService.SignedInUser?.ActiveAirlineId;

            // If the preferred id is not in the list, the first airline is used; with [3, 5] and a
            // preference of 9, airline 3 is chosen. An empty list leaves both fields empty and the
            // id 0.
            _selectedAirline = _airlines.FirstOrDefault(a => a.Id == preferredAirlineId)
                            ?? _airlines.FirstOrDefault();
            _selectedAirlineId = _selectedAirline?.Id ?? 0;

            // LoadFlightsAsync renders on its own; only the no-airline path needs an explicit
            // render here.
            if (_selectedAirline != null)
                await LoadFlightsAsync();
            else
                StateHasChanged();
        }
        catch
        {
            // Shown as a failed load with Try Again, not as an account without memberships.
            _airlines = new List<Airline>();
            _error = "Could not connect to the server.";
            StateHasChanged();
        }
    }

    /// <summary>
    /// Loads the board for the selected airline and callsign. It also copies the server's callsign
    /// choice and current airport, may apply the start preference, and seeds the aircraft map.
    /// </summary>
    private async Task LoadFlightsAsync()
    {
        if (_selectedAirline is null) return;

        _loading = true;
        _error = null;
        // Renders before awaiting, so the spinner shows and the callsign select is disabled while
        // the request runs.
        StateHasChanged();

        try
        {
            // Passing the current callsign, which may be null, lets the server decide which
            // callsign the result is for.
            var result = await TimetableService.GetFlightsAsync(_selectedAirline.Id, _selectedCallsign);
            _flights = result.Flights;
            _selectedCallsign = result.SelectedCallsign;
            _availableCallsigns = result.AvailableCallsigns;
            // The current airport is used only by ApplyStartPreference and the start hint.
            _currentAirportIcao = result.CurrentAirportIcao;

            // Apply the start-location preference once per fresh load (not on
            // client-side filter rerenders triggered by StateHasChanged).
            if (_applyStartOnLoad)
            {
                ApplyStartPreference();
                _applyStartOnLoad = false;
            }

            // Flights without eligible aircraft get no entry. Flight ids must be unique here,
            // because ToDictionary throws on a duplicate and the generic catch would then report a
            // connection failure.
            _selectedAircraftIds = _flights
                .Where(f => f.EligibleAircraft.Count > 0)
                .ToDictionary(f => f.Id, f => f.EligibleAircraft[0].Id);
        }
        catch (ApiException ex)
        {
            // An ApiException's message is shown as is. Clearing the flights and callsigns makes
            // RenderContent show the failed-load state and hides the callsign select.
            _error = ex.Message;
            _flights = new();
            _availableCallsigns = new();
        }
        catch
        {
            _error = "Could not connect to the server.";
            _flights = new();
            _availableCallsigns = new();
        }
        finally
        {
            // Rendered here, because a load started by the user-changed event has no caller that
            // renders after it.
            _loading = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Returns 0 when the flight has no entry; no eligible aircraft matches that id.
    /// </summary>
    private int GetSelectedAircraftId(int flightId)
        => _selectedAircraftIds.TryGetValue(flightId, out var id) ? id : 0;

    /// <summary>
    /// Returns null only when the flight has no eligible aircraft. A stale or missing id falls back
    /// to the first aircraft, matching what the single-aircraft branch displays.
    /// </summary>
    private EligibleAircraft? GetSelectedAircraft(TimetableFlight flight)
    {
        if (flight.EligibleAircraft.Count == 0)
            return null;

        var selectedId = GetSelectedAircraftId(flight.Id);
        return flight.EligibleAircraft.FirstOrDefault(a => a.Id == selectedId)
            ?? flight.EligibleAircraft[0];
    }

    /// <summary>
    /// Overwrites or adds the entry, so a pick lasts until the next flight load rebuilds the map.
    /// </summary>
    private void SetSelectedAircraftId(int flightId, int aircraftId)
        => _selectedAircraftIds[flightId] = aircraftId;

    /// <summary>
    /// Closes the panel when the same flight is toggled. Otherwise it switches the single panel to
    /// this flight and resets every form field, seeding route, altitude, cost index, time and
    /// duration from the schedule.
    /// </summary>
    private void ToggleDispatch(TimetableFlight flight)
    {
        if (_dispatchFlightId == flight.Id)
            _dispatchFlightId = 0;
        else
        {
            _dispatchFlightId = flight.Id;
            _dispatchError = null;
            _simbriefError = null;
            _dispatchNetwork = "offline";
            _dispatchRoute = flight.Route ?? "";
            _dispatchAltitude = flight.Altitude ?? "";
            _dispatchCostIndex = flight.CostIndex ?? "";
            // Uses the same HH:mm format as the time input, so the seeded value shows in the
            // picker.
            _dispatchDepartureTime = flight.DepartureTime.HasValue ? flight.DepartureTime.Value.ToString("HH:mm") : "";
            _dispatchDurationMinutes = flight.ScheduledDurationMinutes;
            _dispatchPassengers = null;
            _dispatchHoldLuggagePax = null;
            _dispatchCargo = null;
            _dispatchUseSimbrief = false;
            _dispatchStoreSbPreferences = false;
            _dispatchSbNavlog = true;
            _dispatchSbEtops = false;
            _dispatchSbStepclimbs = false;
            _dispatchSbTlr = false;
            _dispatchSbNotams = false;
            _dispatchSbFirnot = false;
            _dispatchSbTaxiOut = "";
            _dispatchSbTaxiIn = "";
            _dispatchSbAddedFuel = "";
            _dispatchSbContPct = "";
            _dispatchSbResvRule = "";
            _dispatchSbAltnCount = "";
            _dispatchSbUnits = "kgs";
        }
    }

    private async Task HandleConfirmBookingAsync(TimetableFlight flight)
    {
        // Returns if another booking is running; this guards against a second click arriving
        // before the disabled buttons have been re-rendered.
        if (_selectedAirline is null || _bookingFlightId != 0)
            return;
        // Flights without an entry have no eligible aircraft, so there is nothing to book.
        if (!_selectedAircraftIds.TryGetValue(flight.Id, out var aircraftId))
            return;

        // Takes the lock and renders at once, so the buttons are disabled and the spinner shows
        // before the first request.
        _bookingFlightId = flight.Id;
        _dispatchError = null;
        StateHasChanged();

        try
        {
            // For example, "14:30" becomes today's UTC date at 14:30 marked as UTC. A blank or
            // unreadable time is sent as null.
            DateTime? deptTime = TimeSpan.TryParse(_dispatchDepartureTime, out var ts)
                ? DateTime.SpecifyKind(DateTime.UtcNow.Date.Add(ts), DateTimeKind.Utc)
                : null;

            var flightLevel = ParseFlightLevel(_dispatchAltitude);

            // Booking comes first; dispatch needs the booking id that this response returns.
            var bookingResponse = await TimetableService.BookFlightAsync(
                _selectedAirline.Id,
                flight.Id,
                aircraftId,
                _dispatchRoute,
                flightLevel,
                deptTime,
                _dispatchCostIndex);

            // The pilot is re-read after booking and made current before dispatch or acceptance
            // runs.
            var pilot = await TimetableService.GetPilotAsync(_selectedAirline.Id);
            ApplicationService.SelectPilot(pilot);

            // A missing booking or id gives 0, which skips dispatch and only accepts the pilot.
            var bookingId = bookingResponse.Booking?.Id ?? 0;
            if (bookingId > 0)
            {
                // Sends every field from the panel. Payload fields stay null when blank, and
                // SimBrief options are included even when UseSimbrief is false.
                await ApplicationService.DispatchAndAcceptAsync(new DispatchRequestDto
                {
                    AirlineId = _selectedAirline.Id,
                    BookingId = bookingId,
                    Network = NetworkPicker.ToWireValue(_dispatchNetwork),
                    DepartureTime = deptTime,
                    EstimatedFlightDurationMinutes = _dispatchDurationMinutes,
                    Passengers = _dispatchPassengers,
                    HoldLuggagePax = _dispatchHoldLuggagePax,
                    Cargo = _dispatchCargo,
                    UseSimbrief = _dispatchUseSimbrief,
                    StoreSbPreferences = _dispatchStoreSbPreferences,
                    SbOptions = new SimBriefOptionsDto
                    {
                        Navlog = _dispatchSbNavlog,
                        Etops = _dispatchSbEtops,
                        Stepclimbs = _dispatchSbStepclimbs,
                        Tlr = _dispatchSbTlr,
                        Notams = _dispatchSbNotams,
                        Firnot = _dispatchSbFirnot,
                        TaxiOut = ParseDouble(_dispatchSbTaxiOut),
                        TaxiIn = ParseDouble(_dispatchSbTaxiIn),
                        AddedFuel = ParseDouble(_dispatchSbAddedFuel),
                        ContPct = ParseDouble(_dispatchSbContPct),
                        ResvRule = ParseDouble(_dispatchSbResvRule),
                        AltnCount = int.TryParse(_dispatchSbAltnCount, out var altn) ? altn : null,
                        Units = _dispatchSbUnits,
                    },
                });
            }
            else
            {
                ApplicationService.AcceptPilot();
            }

            // Navigation happens only after every step succeeds. Any exception leaves the pilot on
            // this page with the panel and its error message.
            await ApplicationService.RefreshBooking();
            NavigationService.NavigateTo(AppPage.Bookings);
        }
        catch (ApiException ex)
        {
            _dispatchError = ex.Message;
        }
        catch
        {
            _dispatchError = "Failed to confirm booking. Please try again.";
        }
        finally
        {
            // Always releases the lock. The re-render that the event callback performs after this
            // task finishes re-enables the buttons and shows any error.
            _bookingFlightId = 0;
        }
    }

    /// <summary>
    /// Resets everything tied to the previous airline: the departure filter, the callsign and its
    /// options. It re-arms the start preference and then reloads flights.
    /// </summary>
    private async Task OnAirlineIdChanged()
    {
        _selectedAirline = _airlines?.FirstOrDefault(a => a.Id == _selectedAirlineId);
        _filterDep = "";
        _applyStartOnLoad = true; // new airline → re-apply the departure-airport start preference
        // Null lets the server pick the new airline's callsign; the previous airline's callsign
        // would not apply.
        _selectedCallsign = null;
        _availableCallsigns = new();
        await LoadFlightsAsync();
    }

    private async Task OnCallsignChanged(ChangeEventArgs e)
    {
        var callsign = e.Value?.ToString();
        // Ignores an empty value and re-selecting the current callsign, so neither causes a
        // needless reload.
        if (string.IsNullOrEmpty(callsign) || callsign == _selectedCallsign)
            return;

        _selectedCallsign = callsign;
        // The previous departure filter may match no flight under the new callsign, so it is
        // cleared before ApplyStartPreference picks a new one.
        _filterDep = "";
        _applyStartOnLoad = true; // new callsign → re-apply the departure-airport start preference
        await LoadFlightsAsync();
    }

    /// <summary>Picks the initial dep filter/hint from the departure-airport start preference.</summary>
    private void ApplyStartPreference()
    {
        // For example, with current airport EGLL and a flight departing EGLL, an unset preference
        // filters to EGLL and shows the hint. If no loaded flight departs EGLL, nothing is
        // filtered and no hint is shown.
        var hasAirport = !string.IsNullOrEmpty(_currentAirportIcao)
            && _flights.Any(f => f.DepartureIcao == _currentAirportIcao);
        var pref = SettingsService.TimetableStartPreference;

        // "current": pre-filter to the airport; otherwise show all ("ask"/fallback)
        _filterDep = hasAirport && pref != "all" ? _currentAirportIcao! : "";

        // Show the one-time choice only when there is something to choose between.
        // "current" auto-applies silently; the banner is for "ask"/no preference.
        _showStartHint = hasAirport && pref != "current" && pref != "all" && !_startHintDismissed;
    }

    /// <summary>Applies the pilot's one-time start choice and persists it as the new default.</summary>
    private void ChooseStart(string choice)
    {
        // "current" filters to the current airport, or to nothing if it is unknown; any other
        // choice clears the filter.
        _filterDep = choice == "current" ? (_currentAirportIcao ?? "") : "";
        _showStartHint = false;
        // Saved immediately, so later loads follow this choice through ApplyStartPreference and
        // the hint no longer appears.
        SettingsService.TimetableStartPreference = choice;
        SettingsService.SaveSettings();
    }

    /// <summary>Hides the start hint for this visit without changing the saved preference.</summary>
    private void DismissStartHint()
    {
        _showStartHint = false;
        // Not reset by OnUserChanged, so a dismissed hint stays hidden for the rest of this
        // component's life.
        _startHintDismissed = true;
    }

    /// <summary>A manual departure-airport change hands control back to the pilot for this visit.</summary>
    private void OnDepFilterChanged() => _showStartHint = false;

    private void ClearFilters()
    {
        // The range pill returns to All and the departure select to All airports. The callsign is
        // kept, so no reload happens.
        _filterDep = "";
        _filterRange = "";
    }

    /// <summary>
    /// Handles login-state changes. On logout it drops the airline list and flights; in every case
    /// it re-renders.
    /// </summary>
    private void OnStateChanged(object? sender, ApplicationStateEventArgs e)
    {
        if (ApplicationService.ApplicationState == ApplicationState.LoggedOut)
        {
            _airlines = null;
            _flights = new();
        }
        // The event can be raised off the renderer's context, so the render is queued through
        // InvokeAsync.
        InvokeAsync(StateHasChanged);
    }

    // Re-seed from the server's active airline on sign-in/out or user switch. Without
    // this, the component keeps its previously selected airline (or the airline list
    // stuck empty from a pre-login load) until manually refreshed.
    private async void OnUserChanged(object? sender, UserEventArgs e)
    {
        _applyStartOnLoad = true; // fresh session → re-apply the departure-airport start preference
        _selectedAirlineId = 0; // the new user's own airline is preferred, not the one picked before
        // LoadAirlinesAsync catches its own failures and LoadFlightsAsync catches its own, so this
        // async void handler does not let exceptions escape.
        await LoadAirlinesAsync();
    }

    /// <summary>
    /// Removes the handlers added in OnInitializedAsync, so the service no longer calls into a
    /// component that has been removed.
    /// </summary>
    public void Dispose()
    {
        ApplicationService.ApplicationStateChanged -= OnStateChanged;
        ApplicationService.UserChanged -= OnUserChanged;
    }

    /// <summary>Parses a cruise altitude as either a raw number ("34000") or flight level syntax ("FL340"). Returns feet, or null when invalid.</summary>
    private static int? ParseFlightLevel(string? input)
    {
        // Examples: "FL340" and "fl340" give 34000, " 35000 " gives 35000, and "-100", "0" and
        // "abc" give null.
        if (string.IsNullOrWhiteSpace(input)) return null;
        input = input.Trim();
        if (input.StartsWith("FL", StringComparison.OrdinalIgnoreCase)
            && int.TryParse(input[2..], out var fl))
            return fl * 100;
        if (int.TryParse(input, out var n) && n > 0) return n;
        return null;
    }

    private async Task LoadFromSimBriefAsync(TimetableFlight flight)
    {
        // Without a username nothing is fetched, and the message shows in the panel at once.
        var username = SettingsService.SimBriefUsername;
        if (string.IsNullOrWhiteSpace(username))
        {
            _simbriefError = "No SimBrief username set. Go to Settings → SimBrief.";
            return;
        }

        _simbriefLoading = true;
        _simbriefError = null;
        // Renders before the request, so the spinner shows and the SimBrief and booking buttons
        // stay disabled during the fetch.
        StateHasChanged();

        try
        {
            // Requests the user's latest OFP as JSON from the SimBrief API, escaping the username
            // for the query string.
            using var http = new System.Net.Http.HttpClient();
            var json = await http.GetStringAsync(
                $"https://www.simbrief.com/api/xml.fetcher.php?username={Uri.EscapeDataString(username)}&json=1");

            using var doc = System.Text.Json.JsonDocument.Parse(json);
            var root = doc.RootElement;

            // If the OFP has no origin code, originIcao stays null and the route check below is
            // skipped.
            var originIcao = root.TryGetProperty("origin", out var origin)
                && origin.TryGetProperty("icao_code", out var oIcao)
                ? oIcao.GetString() : null;

            var destIcao = root.TryGetProperty("destination", out var dest)
                && dest.TryGetProperty("icao_code", out var dIcao)
                ? dIcao.GetString() : null;

            // Compares only the departure airport, ignoring case. A matching origin with a
            // different destination is still accepted.
            if (originIcao != null && !originIcao.Equals(flight.DepartureIcao, StringComparison.OrdinalIgnoreCase))
            {
                _simbriefError = $"SimBrief OFP is for {originIcao}→{destIcao}, not {flight.DepartureIcao}→{flight.ArrivalIcao}.";
                return;
            }

            // A response without a general section fills nothing, and the panel shows an error.
            if (!root.TryGetProperty("general", out var general))
            {
                _simbriefError = "Invalid SimBrief response.";
                return;
            }

            // GetString throws if the element is neither a JSON string nor null; that exception
            // ends in the catch below with the generic message.
            var sbRoute = general.TryGetProperty("route", out var routeEl)
                ? routeEl.GetString() : null;

            var sbCruiseAlt = general.TryGetProperty("initial_altitude", out var crzAltEl)
                ? crzAltEl.GetString() : null;

            var sbCostIndex = general.TryGetProperty("costindex", out var ciEl)
                ? ciEl.GetString() : null;

            var sbDuration = root.TryGetProperty("times", out var timesEl)
                && timesEl.TryGetProperty("est_time_enroute", out var ete)
                ? ete.GetString() : null;

            // Autofill the dispatch form from the SimBrief OFP; route and altitude are
            // gated by the sync settings (a setting that is off leaves the field untouched).
            if (SettingsService.SimBriefSyncRoute && !string.IsNullOrWhiteSpace(sbRoute))
                _dispatchRoute = sbRoute;

            // For example, "35000" becomes "FL350", and integer division turns "35050" into
            // "FL350" as well. Zero or non-numeric values leave the field as it was.
            if (SettingsService.SimBriefSyncAltitude && !string.IsNullOrWhiteSpace(sbCruiseAlt)
                && int.TryParse(sbCruiseAlt, out var sbCrzFt) && sbCrzFt > 0)
                _dispatchAltitude = $"FL{sbCrzFt / 100}";

            // The cost index is copied whenever the OFP has one, with no setting to turn this off.
            if (!string.IsNullOrWhiteSpace(sbCostIndex))
                _dispatchCostIndex = sbCostIndex;

            // The en-route time is in seconds and is truncated to whole minutes: "7800" gives 130
            // and "7859" also gives 130.
            if (!string.IsNullOrWhiteSpace(sbDuration) && int.TryParse(sbDuration, out var sbEteSeconds) && sbEteSeconds > 0)
                _dispatchDurationMinutes = sbEteSeconds / 60;
        }
        catch
        {
            // Any network, parse or JSON failure ends up here. Fields already filled before the
            // failure keep their new values.
            _simbriefError = "Failed to load SimBrief OFP. Check your username in Settings.";
        }
        finally
        {
            // Also runs after the early returns inside the try block. The event callback's
            // re-render after this task finishes shows the filled fields or the error.
            _simbriefLoading = false;
        }
    }
}
