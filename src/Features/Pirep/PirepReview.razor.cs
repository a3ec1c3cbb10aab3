/*
 * Reviews a finished simulator flight and files its PIREP. On init, the flight state's events
 * become time and message rows. On submit, the events, distance, touchdowns and approach samples
 * are bundled with the pilot's comment into a Pirep and sent. If the send returns a continuation
 * offer, it is kept in _offer and the page waits for the pilot's answer. Otherwise, or when the
 * offer is declined, FinishFlightAsync navigates to the logbook before ending the flight in both
 * services. An accepted offer that returns a booking instead reloads the pilot and moves to
 * bookings.
 */
using Microsoft.AspNetCore.Components;
using IxlaZa.Core.Converters;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Enums;
using IxlaZa.Core.Models.Api;
using IxlaZa.Core.Navigation;
using IxlaZa.Core.Services;

namespace IxlaZa.Features.Pirep;

public partial class PirepReview : ComponentBase, IDisposable
{
    [Inject]
    private NavigationService NavigationService { get; set; } = null!;

    [Inject]
    private IFlightEventConverter FlightEventConverter { get; set; } = null!;

    [Inject]
    private ITimetableService TimetableService { get; set; } = null!;

    [Inject]
    private IBookingService BookingService { get; set; } = null!;

    [Inject]
    private IPirepService PirepService { get; set; } = null!;

    [Inject]
    private ISimulatorDataService SimulatorDataService { get; set; } = null!;

    [Inject]
    private IApplicationService ApplicationService { get; set; } = null!;

    private string _comment = "";
    private bool _submitting;

    /// <summary>
    /// Filled by BuildLogRows; one event can yield several rows, because ConvertEvent returns a
    /// sequence.
    /// </summary>
    private List<(string Time, string Message)> _logRows = [];

    private bool _answering;
    private bool _offerClosed;
    private ContinuationOffer? _offer;
    private string? _pirepError;

    protected override void OnInitialized()
    {
        BuildLogRows();
    }

    private void BuildLogRows()
    {
        // The events are copied with ToList before projecting, and each timestamp is formatted as
        // 24-hour HH:mm:ss.
        var events = SimulatorDataService.FlightState.Events.ToList();
        _logRows = events
            .SelectMany(e => FlightEventConverter.ConvertEvent(e)
                .Select(dto => (
                    Time: dto.TimestampIso.ToString("HH:mm:ss"),
                    Message: dto.Message)))
            .ToList();
    }

    private async Task HandleSubmitAsync()
    {
        var pilot   = ApplicationService.Pilot;
        // The application's current flight takes precedence over the pilot's own booking. With
        // either value missing, the method returns without setting _submitting or an error.
        var booking = ApplicationService.Flight ?? pilot?.Booking;
        if (pilot == null || booking == null) return;

        _submitting = true;
        _pirepError = null;
        // Renders the busy state before the await, so it shows while the request runs.
        StateHasChanged();

        try
        {
            // Events, touchdowns and approach samples are copied with ToList, so the Pirep holds
            // lists taken at submit time.
            var flightEvents = SimulatorDataService.FlightState.Events
                .ToList();
            var pirep = new Core.Models.Pirep
            {
                Airline      = pilot.Airline,
                Booking  = booking,
                FlightEvents = flightEvents,
                Comment      = _comment,
                FlightDistanceNm = SimulatorDataService.FlightState.TotalDistanceNm,
                Touchdowns = SimulatorDataService.FlightState.Touchdowns.ToList(),
                ApproachSamples = SimulatorDataService.FlightState.ApproachSamples.ToList(),
            };

            var offer = await PirepService.SendPirep(pirep);

            // A diverted flight gets a continuation offer as the PIREP comes back.
            // Show it on this page rather than navigating away; the pilot resolves it
            // with a button, which makes the follow-up booking call.
            if (offer != null)
            {
                _offer = offer;
                return;
            }

            // No offer means the flight is over, so the page leaves for the logbook.
            await FinishFlightAsync(AppPage.Logbook);
        }
        catch (Exception ex)
        {
            // On failure the page stays put with the message. The finally block resets
            // _submitting, including after the early return on an offer.
            _pirepError = ex.Message;
        }
        finally
        {
            _submitting = false;
        }
    }

    /// <summary>Answers the continuation offer; takes over the returned booking if the pilot accepts and one is returned.</summary>
    private async Task HandleContinuationAnswerAsync(bool accept)
    {
        // Reads _offer once into a local, so the checks and the request use the same value.
        var offer = _offer;
        var pilot = ApplicationService.Pilot;
        if (offer == null || pilot == null) return;

        _answering = true;
        _pirepError = null;
        StateHasChanged();

        try
        {
            var offered = await BookingService.AnswerContinuation(
                pilot.Airline.Id,
                offer.BookingId,
                accept);

            // A declined offer, or an accepted one for which the service returns null, falls
            // through to finishing the flight.
            if (accept && offered != null)
            {
                await StartContinuationAsync(pilot.Airline.Id);
                return;
            }

            await FinishFlightAsync(AppPage.Logbook);
        }
        catch (ApiException ex) when (ex.RequestError is
            ApiRequestError.NoContinuationOffer or
            ApiRequestError.ContinuationExpired)
        {
            // Only these two errors mark the offer as closed; an active-booking conflict or any
            // other error leaves it open to answer again.
            _offerClosed = true;
            _pirepError = "The offer to continue is no longer available.";
        }
        catch (ApiException ex) when (ex.RequestError == ApiRequestError.ActiveBookingExists)
        {
            _pirepError = "You already have an active booking, so the flight can't be loaded. " +
                          "Choose No, or cancel that booking first.";
        }
        catch (Exception ex)
        {
            _pirepError = ex.Message;
        }
        finally
        {
            _answering = false;
        }
    }

    /// <summary>
    /// Wraps the flight state up and leaves. The navigation runs before the fields this
    /// page reads are cleared.
    /// </summary>
    private async Task FinishFlightAsync(AppPage destination)
    {
        // Navigating first and yielding lets the destination start rendering before EndFlight
        // clears the state this page reads.
        NavigationService.NavigateTo(destination);

        // One render cycle, so the destination starts rendering before we pull the data
        // out from under this page.
        await Task.Yield();

        SimulatorDataService.EndFlight();
        ApplicationService.EndFlight();
    }

    /// <summary>Takes over a returned continuation booking as the new active flight.</summary>
    private async Task StartContinuationAsync(int airlineId)
    {
        // The pilot is fetched before anything is ended, so a failed fetch reaches the caller's
        // catch with the flight state intact.
        var pilot = await TimetableService.GetPilotAsync(airlineId);

        SimulatorDataService.EndFlight();
        ApplicationService.EndFlight();
        // The pilot is selected and accepted before RefreshBooking, and navigation waits until
        // that refresh completes.
        ApplicationService.SelectPilot(pilot);
        ApplicationService.AcceptPilot();
        await ApplicationService.RefreshBooking();

        NavigationService.NavigateTo(AppPage.Bookings);
    }

    /// <summary>
    /// For 1h 5m 30s, TotalHours is about 1.09, which gives "1h 05m". For 4m 7s it gives "4m 07s".
    /// Seconds are dropped from one hour up.
    /// </summary>
    private static string FormatDuration(TimeSpan t)
        => t.TotalHours >= 1
            ? $"{(int)t.TotalHours}h {t.Minutes:D2}m"
            : $"{t.Minutes}m {t.Seconds:D2}s";

    public void Dispose() { }
}
