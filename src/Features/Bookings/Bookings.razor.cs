/*
 * Code-behind for a Blazor booking page that drives actions on the current flight, which it reads
 * from ApplicationService.Flight and falls back to the pilot's booking. Gate changes, prefiling,
 * cancelling and continuation answers go to the booking and application services. Each action
 * keeps its own busy flag and error text for the markup to read. Handlers subscribed in
 * OnInitialized and removed in Dispose redraw the page when application state, the booking or
 * simulator data changes. Simulator updates also rebuild the flight log, but only when the number
 * of events changes.
 */
using Microsoft.AspNetCore.Components;
using IxlaZa.Core.Converters;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Api;
using IxlaZa.Core.Models.Enums;
using IxlaZa.Core.Models.Events;
using IxlaZa.Core.Navigation;
using IxlaZa.Core.Services;

namespace IxlaZa.Features.Bookings;

public partial class Bookings : ComponentBase, IDisposable
{
    [Inject] private IFlightEventConverter FlightEventConverter { get; set; } = default!;
    [Inject] private NavigationService NavigationService { get; set; } = default!;
    [Inject] private ISimulatorDataService SimulatorDataService { get; set; } = default!;
    [Inject] private IBrowserLauncherService BrowserLauncherService { get; set; } = default!;
    [Inject] private IBookingService BookingService { get; set; } = default!;
    [Inject] private IApplicationService ApplicationService { get; set; } = default!;

    /// <summary>
    /// Newest-first log rows of formatted time and message. OnSimulatorDataChanged replaces the
    /// whole list rather than editing it in place.
    /// </summary>
    private List<(string Time, string Message)> _logRows = [];

    /// <summary>
    /// Set for the length of a cancel request. HandleCancelAsync returns at once while it is true,
    /// so a second click sends no second request.
    /// </summary>
    private bool _canceling;
    private string? _cancelError;
    private string? _refreshError;

    /// <summary>
    /// Gate change.
    /// </summary>
    private bool _gatePickerOpen;
    /// <summary>
    /// In HandleOpenGatePicker, _gateOptions is null while loading and after a failure, and an
    /// empty list when the server offers no stands. This lets the markup tell "not loaded" apart
    /// from "none available".
    /// </summary>
    private bool _gateLoading;
    private string? _gateError;
    private List<StandOptionDto>? _gateOptions;

    private bool _prefiling;
    private string? _prefileError;

    /// <summary>
    /// Event count at the last log rebuild. Only a different count triggers a rebuild.
    /// </summary>
    private int _lastEventCount;
    private bool _answeringContinuation;
    private string? _continuationError;

    /// <summary>
    /// Each subscription here has a matching removal in Dispose, so the services stop holding and
    /// calling this component once it is gone.
    /// </summary>
    protected override void OnInitialized()
    {
        ApplicationService.ApplicationStateChanged += OnStateChanged;
        ApplicationService.BookingRefreshed += OnBookingRefreshed;
        SimulatorDataService.DataChanged += OnSimulatorDataChanged;
    }

    /// <summary>
    /// Exception filters send the expected API errors to specific messages. The finally block
    /// clears the busy flag on every path, even if the recovery refresh itself throws.
    /// </summary>
    private async Task HandleContinuationAnswer(bool accept)
    {
        _answeringContinuation = true;
        _continuationError = null;

        try
        {
            await ApplicationService.AnswerContinuationAsync(accept);
        }
        catch (ApiException exception)
            when (exception.RequestError is ApiRequestError.NoContinuationOffer or ApiRequestError.ContinuationExpired)
        {
            // Annoying but possible: the pilot answered from another client,
            // or the window lapsed while this one was open. Either way the
            // honest recovery is to stop offering and look at the truth.
            _continuationError = "The offer to continue is no longer available.";
            await ApplicationService.RefreshBooking();
        }
        catch (ApiException exception) when (exception.RequestError == ApiRequestError.ActiveBookingExists)
        {
            _continuationError = "You already have an active booking, so the flight can't be loaded.";
        }
        catch (Exception exception)
        {
            _continuationError = exception.Message;
        }
        finally
        {
            _answeringContinuation = false;
        }
    }

    /// <summary>
    /// The error is cleared first so that HandleStartFlight can read a non-null _refreshError after
    /// the await as this call's failure. API errors show the server's message, and any other
    /// exception shows a generic one.
    /// </summary>
    private async Task HandleRefreshBooking()
    {
        _refreshError = null;
        try { await ApplicationService.RefreshBooking(); }
        catch (ApiException exception) { _refreshError = exception.Message; }
        catch { _refreshError = "Failed to refresh booking. Please try again."; }
    }

    /// <summary>
    /// Calls ChangeGate without a StandId to fetch the stands on offer. It does nothing if there is
    /// no pilot or flight.
    /// </summary>
    private async Task HandleOpenGatePicker()
    {
        var pilot = ApplicationService.Pilot;
        var flight = ApplicationService.Flight ?? ApplicationService.Pilot?.Booking;
        if (pilot == null || flight == null) return;

        _gatePickerOpen = true;
        _gateLoading = true;
        _gateError = null;
        _gateOptions = null;
        // Rendering before the await shows the open picker and loading state while the request
        // runs.
        StateHasChanged();

        try
        {
            var response = await BookingService.ChangeGate(new ChangeGateRequestDto
            {
                AirlineId = pilot.Airline.Id,
                BookingId = flight.Id
            });
            // A null stand list becomes empty, so a successful reply reads as "no stands" and not
            // as "still loading".
            _gateOptions = response.AvailableStands ?? [];
        }
        catch (ApiException exception)
        {
            _gateError = exception.Message;
        }
        catch
        {
            _gateError = "Failed to load available stands. Please try again.";
        }
        finally
        {
            _gateLoading = false;
        }
    }

    /// <summary>
    /// Sends the same request as the picker but with StandId set, which commits the choice. The
    /// picker closes only after both the change and the refresh succeed, so a failure leaves it
    /// open with the error shown.
    /// </summary>
    private async Task HandleSelectGate(int standId)
    {
        var pilot = ApplicationService.Pilot;
        var flight = ApplicationService.Flight ?? ApplicationService.Pilot?.Booking;
        if (pilot == null || flight == null) return;

        _gateLoading = true;
        _gateError = null;
        StateHasChanged();

        try
        {
            await BookingService.ChangeGate(new ChangeGateRequestDto
            {
                AirlineId = pilot.Airline.Id,
                BookingId = flight.Id,
                StandId = standId
            });
            await ApplicationService.RefreshBooking();
            _gatePickerOpen = false;
        }
        catch (ApiException exception)
        {
            _gateError = exception.Message;
        }
        catch
        {
            _gateError = "Failed to change gate. Please try again.";
        }
        finally
        {
            _gateLoading = false;
        }
    }

    /// <summary>
    /// Needs a dispatch id as well as a pilot, since the prefile request is keyed by dispatch and
    /// the reply carries one URL per network.
    /// </summary>
    private async Task HandlePrefile()
    {
        var pilot = ApplicationService.Pilot;
        var flight = ApplicationService.Flight ?? ApplicationService.Pilot?.Booking;
        if (pilot == null || flight?.DispatchId == null) return;

        _prefiling = true;
        _prefileError = null;
        StateHasChanged();

        try
        {
            var response = await BookingService.Prefile(new PrefileRequestDto
            {
                AirlineId = pilot.Airline.Id,
                DispatchId = flight.DispatchId
            });

            // Open the URL for whichever network this flight files on. If
            // unclear, default to VATSIM.
            var url = flight.Network switch
            {
                DispatchNetwork.Vatsim => response.VatsimPrefileUrl,
                DispatchNetwork.Ivao => response.IvaoPrefileUrl,
                _ => response.VatsimPrefileUrl ?? response.IvaoPrefileUrl
            };

            // A missing URL becomes an error message rather than an exception. For example, an
            // Ivao flight whose reply has only VatsimPrefileUrl gets null from the switch and
            // lands here. The early return still runs finally, which clears _prefiling.
            if (string.IsNullOrWhiteSpace(url))
            {
                _prefileError = "No prefile URL available yet — make sure a route and altitude are filed.";
                return;
            }

            BrowserLauncherService.Open(url);
        }
        catch (ApiException exception)
        {
            _prefileError = exception.Message;
        }
        catch
        {
            _prefileError = "Failed to prefile. Please try again.";
        }
        finally
        {
            _prefiling = false;
        }
    }

    /// <summary>
    /// Fraction (0..1) of the flight flown, for the progress bar, from
    /// distance flown out of the total distance.
    /// </summary>
    private double? GetFlightProgress()
    {
        var state = SimulatorDataService.FlightState;
        // Returns null when either distance is unknown, which keeps unknown progress distinct from
        // zero.
        if (state.DistanceFromDeparture is not { } flown || state.DistanceToDestination is not { } remaining)
        {
            return null;
        }

        // For example, 300 flown and 900 remaining gives 300 / 1200 = 0.25. A total under 1
        // returns 0 to avoid dividing by zero or a near-zero value, and the clamp keeps readings
        // that overshoot, or go negative, within 0..1.
        var totalDistance = flown + remaining;
        return totalDistance < 1 ? 0d : Math.Clamp(flown / totalDistance, 0d, 1d);
    }

    private bool CanStartFlight()
    {
        var flight = ApplicationService.Flight ?? ApplicationService.Pilot?.Booking;
        // The simulator service decides whether the current flight can start. The result is false
        // when there is no flight.
        return flight != null && SimulatorDataService.CanStartFlight(flight);
    }

    private async Task HandleStartFlight()
    {
        // The booking is refreshed before starting, so the flight starts from the server's current
        // data and not from an older copy held here. A failed refresh is shown and starts nothing.
        await HandleRefreshBooking();
        if (_refreshError != null) return;

        ApplicationService.StartFlight();
    }

    private void HandleCompleteFlight()
    {
        // The flight is marked complete in application state before the review page opens.
        ApplicationService.CompleteFlight();
        NavigationService.NavigateTo(AppPage.PirepReview);
    }

    private void OpenEditDispatch()
    {
        NavigationService.NavigateTo(AppPage.EditDispatch);
    }

    private void OpenPirepReview()
    {
        NavigationService.NavigateTo(AppPage.PirepReview);
    }

    private void HandleAcceptPilot()
    {
        ApplicationService.AcceptPilot();
    }

    private async Task HandleCancelAsync()
    {
        // Ignores repeat calls while a cancel is already running.
        if (_canceling) return;

        // State must not move until the server agrees it's cancelled.
        var pilot = ApplicationService.Pilot;
        var flight = ApplicationService.Flight ?? ApplicationService.Pilot?.Booking;
        if (pilot == null || flight == null) return;

        _canceling = true;
        _cancelError = null;
        StateHasChanged();

        try
        {
            // Sends a fixed cancellation reason with the request.
            await BookingService.CancelBooking(new BookingCancelRequestDto
            {
                AirlineId = pilot.Airline.Id,
                BookingId = flight.Id,
                CancellationReason = "Pilot cancelled pre-departure"
            });

            // Local state is cleared, and the page navigates away, only after the server call
            // returns without throwing. On failure the booking stays and the error is shown.
            ApplicationService.CancelBooking();
            NavigationService.NavigateTo(AppPage.Timetable);
        }
        catch (ApiException exception)
        {
            _cancelError = exception.Message;
        }
        catch
        {
            _cancelError = "Failed to cancel booking. Please try again.";
        }
        finally
        {
            _canceling = false;
        }
    }

    /// <summary>
    /// Service events can fire outside the renderer's context, so InvokeAsync runs StateHasChanged
    /// on the component's dispatcher.
    /// </summary>
    private void OnStateChanged(object? sender, ApplicationStateEventArgs e) => InvokeAsync(StateHasChanged);

    private void OnBookingRefreshed(object? sender, EventArgs e) => InvokeAsync(StateHasChanged);

    private void OnSimulatorDataChanged(object? sender, SimulatorDataEventArgs e)
    {
        var events = SimulatorDataService.FlightState.Events;
        var count = events.Count;
        if (count != _lastEventCount)
        {
            _lastEventCount = count;
            // One event can convert to several rows or to none. Rows are sorted on the full
            // TimestampIso before it is formatted as HH:mm:ss, so the order follows the real time
            // and not the text.
            _logRows =
            [
                .. events
                    .SelectMany(evt => FlightEventConverter.ConvertEvent(evt))
                    .OrderByDescending(dto => dto.TimestampIso)
                    .Select(dto => (Time: dto.TimestampIso.ToString("HH:mm:ss"), dto.Message))
            ];
        }
        // Redraws on every simulator update, even when the log is unchanged, because progress and
        // start eligibility read live flight state.
        InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Removes the same three handlers that OnInitialized added.
    /// </summary>
    public void Dispose()
    {
        ApplicationService.ApplicationStateChanged -= OnStateChanged;
        ApplicationService.BookingRefreshed -= OnBookingRefreshed;
        SimulatorDataService.DataChanged -= OnSimulatorDataChanged;
    }
}
