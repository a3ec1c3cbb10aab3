/*
 * Code-behind for a Blazor page that edits the dispatch of the current booking. On initialization
 * it subscribes to application-service events and copies the current flight, or else the pilot's
 * booking, into editable fields. Submitting builds a dispatch request from those fields, sends it
 * through the booking service, refreshes the booking and reloads the payload fields from the
 * result. The zero-fuel-weight breakdown is computed from the same payload fields, and Dispose
 * removes the event handlers added at initialization.
 */
using System.Globalization;
using Microsoft.AspNetCore.Components;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Enums;
using IxlaZa.Core.Models.Events;
using IxlaZa.Core.Navigation;
using IxlaZa.Core.Services;
using IxlaZa.Shared.Components;

namespace IxlaZa.Features.Dispatch
{
    public partial class EditDispatch : IDisposable
    {
        /// <summary>
        /// Holds the picker's local form of the network; NetworkPicker.ToWireValue converts it back
        /// when the request is built.
        /// </summary>
        private string _editNetwork = "offline";
        /// <summary>
        /// Bound as text in "yyyy-MM-ddTHH:mm" form and only parsed when dispatching.
        /// </summary>
        private string _departureTime = "";
        private int? _durationMinutes;
        private string _route = "";
        private string _altitude = "";
        private string _costIndex = "";
        private int? _passengers;
        private int? _holdLuggagePax;
        private int? _cargo;
        private bool _useSimbrief;

        /// <summary>
        /// Zfw is Oew plus PayloadWeight; ExceedsMzfw is true only when Mzfw is present and Zfw is
        /// strictly greater.
        /// </summary>
        private readonly record struct ZfwBreakdown(double Oew, double PayloadWeight, double Zfw, double? Mzfw, bool ExceedsMzfw);

        /// <summary>
        /// Reset to false on every load, so the preference is only stored when the user opts in
        /// again.
        /// </summary>
        private bool _storeSbPreferences;
        private bool _sbNavlog = true;
        private bool _sbEtops;
        private bool _sbStepclimbs;
        private bool _sbTlr;
        private bool _sbNotams;
        private bool _sbFirnot;
        /// <summary>
        /// SimBrief numeric options are kept as text; on send, empty or unparsable text becomes
        /// null.
        /// </summary>
        private string _sbTaxiOut = "";
        private string _sbTaxiIn = "";
        private string _sbAddedFuel = "";
        private string _sbContPct = "";
        private string _sbResvRule = "";
        private string _sbAltnCount = "";
        private string _sbUnits = "kgs";
        /// <summary>
        /// True while a request is in flight; cleared in the finally block whatever the outcome.
        /// </summary>
        private bool _dispatching;
        private string? _dispatchError;
        [Inject]
        private NavigationService NavigationService { get; set; } = null!;
        [Inject]
        private IBookingService BookingService { get; set; } = null!;
        [Inject]
        private IApplicationService ApplicationService { get; set; } = null!;

        /// <summary>
        /// Reads false when there is no pilot.
        /// </summary>
        private bool NavigraphLinked => ApplicationService.Pilot?.Airline.NavigraphLinked ?? false;

        protected override void OnInitialized()
        {
            // These subscriptions are removed in Dispose; without that the service would keep
            // calling into a disposed component.
            ApplicationService.ApplicationStateChanged += OnStateChanged;
            ApplicationService.BookingRefreshed += OnBookingRefreshed;
            LoadFromBooking();
        }

        private void LoadFromBooking()
        {
            // When neither a flight nor a booking exists, every field below falls back to its
            // default.
            var flight = ApplicationService.Flight ?? ApplicationService.Pilot?.Booking;
            _editNetwork = NetworkPicker.ToLocalValue(flight?.Network ?? DispatchNetwork.Offline);
            _departureTime = flight?.DepartureTime?.ToString("yyyy-MM-ddTHH:mm", CultureInfo.InvariantCulture) ?? "";
            _durationMinutes = flight?.EstimatedDurationMinutes;
            _route = flight?.Route ?? "";
            _altitude = flight?.Altitude?.ToString() ?? "";
            _costIndex = flight?.CostIndex ?? "";
            _passengers = flight?.Passengers;
            _holdLuggagePax = flight?.HoldLuggagePax;
            _cargo = flight?.Cargo;
            // SimBrief counts as in use only when the flight already carries an OFP.
            _useSimbrief = flight?.SimbriefOfp is not null;

            var sbOptions = flight?.SbOptions;
            // Navlog defaults to on; every other SimBrief switch defaults to off.
            _sbNavlog = sbOptions?.Navlog ?? true;
            _sbEtops = sbOptions?.Etops ?? false;
            _sbStepclimbs = sbOptions?.Stepclimbs ?? false;
            _sbTlr = sbOptions?.Tlr ?? false;
            _sbNotams = sbOptions?.Notams ?? false;
            _sbFirnot = sbOptions?.Firnot ?? false;
            _sbTaxiOut = sbOptions?.TaxiOut?.ToString() ?? "";
            _sbTaxiIn = sbOptions?.TaxiIn?.ToString() ?? "";
            _sbAddedFuel = sbOptions?.AddedFuel?.ToString() ?? "";
            _sbContPct = sbOptions?.ContPct?.ToString() ?? "";
            _sbResvRule = sbOptions?.ResvRule?.ToString() ?? "";
            _sbAltnCount = sbOptions?.AltnCount?.ToString() ?? "";
            _sbUnits = sbOptions?.Units ?? "kgs";
            _storeSbPreferences = false;

            _dispatchError = null;
        }

        private void GoBack()
        {
            NavigationService.NavigateTo(AppPage.Bookings);
        }

        /// <summary>
        /// The caller's action runs before the request is built, so whatever it clears is what gets
        /// sent, and the page stays open afterwards.
        /// </summary>
        private async Task HandleRegenerateField(Action clearField)
        {
            clearField();
            await HandleUpdateDispatch(false);
        }

        /// <summary>
        /// The parameterless form returns to the bookings page after a successful dispatch.
        /// </summary>
        private async Task HandleUpdateDispatch() => await HandleUpdateDispatch(true);

        private async Task HandleUpdateDispatch(bool returnToBooking)
        {
            var pilot = ApplicationService.Pilot;
            var flight = ApplicationService.Flight ?? ApplicationService.Pilot?.Booking;
            // Without a pilot or flight the method returns without setting an error or the busy
            // flag.
            if (pilot is null || flight is null)
                return;

            _dispatching = true;
            _dispatchError = null;
            // Renders the busy state before the first await so the user sees it during the
            // request.
            StateHasChanged();

            try
            {
                // The input holds the value as "yyyy-MM-ddTHH:mm", or with seconds once changed, with
                // no zone, and the label says UTC, so the parsed value is tagged UTC without shifting
                // it. An empty or malformed value sends a null departure time instead of failing.
                DateTime? departureUtc = DateTime.TryParseExact(
                    _departureTime, ["yyyy-MM-ddTHH:mm", "yyyy-MM-ddTHH:mm:ss"], CultureInfo.InvariantCulture,
                    DateTimeStyles.None, out var parsed)
                    ? DateTime.SpecifyKind(parsed, DateTimeKind.Utc)
                    : null;

                // Blank route, altitude and cost index go out as null rather than empty strings,
                // and Release is always set.
                await BookingService.Dispatch(new Core.Models.Api.DispatchRequestDto
                {
                    AirlineId = pilot.Airline.Id,
                    BookingId = flight.Id,
                    Network = NetworkPicker.ToWireValue(_editNetwork),
                    DepartureTime = departureUtc,
                    EstimatedFlightDurationMinutes = _durationMinutes,
                    Route = string.IsNullOrWhiteSpace(_route) ? null : _route,
                    Altitude = string.IsNullOrWhiteSpace(_altitude) ? null : _altitude,
                    CostIndex = string.IsNullOrWhiteSpace(_costIndex) ? null : _costIndex,
                    Passengers = _passengers,
                    HoldLuggagePax = _holdLuggagePax,
                    Cargo = _cargo,
                    Release = true,
                    UseSimbrief = _useSimbrief,
                    StoreSbPreferences = _storeSbPreferences,
                    SbOptions = new Core.Models.Api.SimBriefOptionsDto
                    {
                        Navlog = _sbNavlog,
                        Etops = _sbEtops,
                        Stepclimbs = _sbStepclimbs,
                        Tlr = _sbTlr,
                        Notams = _sbNotams,
                        Firnot = _sbFirnot,
                        TaxiOut = ParseDouble(_sbTaxiOut),
                        TaxiIn = ParseDouble(_sbTaxiIn),
                        AddedFuel = ParseDouble(_sbAddedFuel),
                        ContPct = ParseDouble(_sbContPct),
                        ResvRule = ParseDouble(_sbResvRule),
                        AltnCount = int.TryParse(_sbAltnCount, out var ac) ? ac : null,
                        Units = _sbUnits,
                    },
                });

                // The booking is refreshed and the payload fields reread, so the inputs show the
                // figures the server now holds.
                await ApplicationService.RefreshBooking();

                var updatedFlight = ApplicationService.Flight ?? ApplicationService.Pilot?.Booking;
                _passengers = updatedFlight?.Passengers;
                _holdLuggagePax = updatedFlight?.HoldLuggagePax;
                _cargo = updatedFlight?.Cargo;

                // SimBrief fetch in progress, so don't navigate away yet
                if (returnToBooking && updatedFlight?.SimbriefOfp?.IsPending != true)
                    GoBack();
            }
            catch (ApiException apiEx)
            {
                // An ApiException shows its own message; any other failure falls through to the
                // generic message below.
                _dispatchError = apiEx.Message;
            }
            catch
            {
                _dispatchError = "Failed to update dispatch. Please try again.";
            }
            finally
            {
                _dispatching = false;
            }
        }

        /// <summary>
        /// Uses the current culture's number format; empty or malformed text gives null.
        /// </summary>
        private static double? ParseDouble(string value)
            => double.TryParse(value, out var d) ? d : null;

        /// <summary>
        /// Returns null only when both OEW and MZFW are missing; a missing OEW counts as 0 and
        /// missing per-passenger and per-bag weights default to 84 and 20. Example: 150 passengers
        /// × 84 = 12600, 120 hold-luggage passengers × 20 = 2400, plus 1000 cargo gives 16000
        /// payload; with OEW 42000 the ZFW is 58000, which stays below an MZFW of 62500.
        /// </summary>
        private ZfwBreakdown? ComputeZfwBreakdown(Booking flight)
        {
            if (flight?.AircraftOew is null && flight?.AircraftMzfw is null)
                return null;

            double paxWeight = flight?.AircraftPaxWgt ?? 84.0;
            double bagWeight = flight?.AircraftBagWgt ?? 20.0;
            double oew = flight?.AircraftOew ?? 0;

            // _cargo is entered in kg, so no unit conversion applies.
            double payloadWeight = (_passengers ?? 0) * paxWeight
                                 + (_holdLuggagePax ?? 0) * bagWeight
                                 + (_cargo ?? 0);
            double zfw = oew + payloadWeight;

            return new ZfwBreakdown(oew, payloadWeight, zfw, flight?.AircraftMzfw, flight?.AircraftMzfw is { } mz && zfw > mz);
        }

        /// <summary>
        /// InvokeAsync moves the re-render onto the component's dispatcher, since the event may be
        /// raised outside it.
        /// </summary>
        private void OnStateChanged(object? sender, ApplicationStateEventArgs e)
        {
            InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Same marshalling as OnStateChanged, for booking refreshes.
        /// </summary>
        private void OnBookingRefreshed(object? sender, EventArgs e)
        {
            InvokeAsync(StateHasChanged);
        }

        public void Dispose()
        {
            ApplicationService.ApplicationStateChanged -= OnStateChanged;
            ApplicationService.BookingRefreshed -= OnBookingRefreshed;
        }
    }
}
