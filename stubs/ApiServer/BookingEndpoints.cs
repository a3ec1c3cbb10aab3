// Stand-in for the airline's web API: the timetable, booking and dispatch endpoints.
using IxlaZa.Core.Models.Api;
using static IxlaZa.ApiServer.ApiServerApp;

namespace IxlaZa.ApiServer;

public static class BookingEndpoints
{
    /// <summary>A SimBrief plan is "pending" this long after it was asked for, then "ready".</summary>
    private static readonly TimeSpan SimbriefDelay = TimeSpan.FromSeconds(8);

    /// <summary>Standard masses per passenger and per checked bag.</summary>
    internal const int PassengerKg = 84, BagKg = 15;

    public static void Map(WebApplication app, Store store)
    {
        PostForAirline<TimetableRequestDto>(app, store, "timetable", r => r.AirlineId, (r, user, membership) =>
        {
            var routes = store.Routes.Where(route => route.AirlineId == r.AirlineId).ToList();
            var groups = routes.GroupBy(route => route.Group).ToList();
            var selected = groups.Any(g => g.Key == r.CallsignParameterId) ? r.CallsignParameterId! : groups[0].Key;
            var here = store.Airport(CurrentAirport(store, user, membership));
            var fleet = store.Aircraft.Where(a => a.AirlineId == r.AirlineId).ToList();

            return Results.Json(new TimetableResponseDto
            {
                Status = 200,
                Message = "OK",
                SelectedCallsign = selected,
                CurrentAirport = new TimetableCurrentAirportDto { Icao = here.Icao, Iata = here.Iata, Name = here.Name },
                AvailableCallsigns = groups.Select(g => new CallsignOptionDto { Key = g.Key, Label = $"{g.Key} flights", Code = g.Key, Count = g.Count() }).ToList(),
                Aircraft = fleet.Select(a => ToAircraftDto(store, a)).ToList(),
                Flights = routes.Where(route => route.Group == selected).Select(route =>
                {
                    var from = store.Airport(route.From);
                    var to = store.Airport(route.To);
                    var departure = DateTime.UtcNow.Date + route.DepartureUtc;
                    return new TimetableFlightDto
                    {
                        Id = route.Id,
                        Callsign = route.Callsign,
                        FlightNumber = route.FlightNumber,
                        AircraftType = route.FleetCode,
                        DepartureAirportIcao = from.Icao,
                        DepartureAirportIata = from.Iata,
                        DepartureAirportName = from.Name,
                        ArrivalAirportIcao = to.Icao,
                        ArrivalAirportIata = to.Iata,
                        ArrivalAirportName = to.Name,
                        DepartureTime = departure,
                        ArrivalTime = departure.AddMinutes(route.BlockMinutes),
                        DistanceNm = (int)Math.Round(Distance(from, to)),
                        Route = route.Route,
                        Altitude = route.Altitude,
                        CostIndex = route.CostIndex,
                        EligibleAircraftIds = fleet.Where(a => a.FleetCode == route.FleetCode).Select(a => a.Id).ToList()
                    };
                }).ToList()
            });
        });

        PostForAirline<BookFlightRequestDto>(app, store, "booking/create", r => r.AirlineId, (r, user, _) =>
        {
            if (store.ActiveBooking(user.Id, r.AirlineId) != null) return Fail(409, "ACTIVE_BOOKING_EXISTS");
            var route = store.Routes.FirstOrDefault(x => x.Id == r.RouteId && x.AirlineId == r.AirlineId);
            if (route == null) return Fail(404, "ROUTE_NOT_AVAILABLE");
            var aircraft = store.Aircraft.FirstOrDefault(a => a.Id == r.AircraftId && a.AirlineId == r.AirlineId && a.FleetCode == route.FleetCode);
            if (aircraft == null || store.Bookings.Any(b => b.Status == "active" && b.AircraftId == aircraft.Id))
                return Fail(404, "AIRCRAFT_NOT_AVAILABLE");

            var booking = new BookingRec
            {
                Id = store.NextId(),
                UserId = user.Id,
                AirlineId = r.AirlineId,
                Callsign = route.Callsign,
                FlightNumber = route.FlightNumber,
                From = route.From,
                To = route.To,
                AircraftId = aircraft.Id,
                Route = r.Route ?? route.Route,
                Altitude = r.Altitude ?? int.Parse(route.Altitude[2..]) * 100,
                CostIndex = r.CostIndex ?? route.CostIndex,
                DepartureTime = r.DepartureTime ?? DateTime.UtcNow.Date + route.DepartureUtc,
                DurationMinutes = route.BlockMinutes
            };
            booking.StandId = aircraft.LocationIcao == route.From && aircraft.StandId is { } stand
                ? stand
                : store.Airport(route.From).Stands.FirstOrDefault(s => !store.IsStandOccupied(s.Id))?.Id;
            store.Bookings.Add(booking);
            return Results.Json(new BookFlightResponseDto { Status = 200, Message = "OK", Booking = ToBookingDto(store, booking) });
        });

        PostForAirline<DispatchRequestDto>(app, store, "dispatch", r => r.AirlineId, (r, user, _) =>
        {
            if (store.ActiveBooking(user.Id, r.AirlineId) is not { } booking || booking.Id != r.BookingId)
                return Fail(404, "INVALID_BOOKING");

            var aircraft = store.AircraftOf(booking);
            var zeroFuelWeight = aircraft.Oew + (r.Passengers ?? 0) * PassengerKg + (r.HoldLuggagePax ?? 0) * BagKg + (r.Cargo ?? 0);
            if (zeroFuelWeight > aircraft.Mzfw)
                return Fail(422, "DISPATCH_FAILED", $"zero fuel weight {zeroFuelWeight:0} kg exceeds the MZFW of {aircraft.Mzfw:0} kg");

            booking.Network = r.Network ?? booking.Network;
            booking.DepartureTime = r.DepartureTime ?? booking.DepartureTime;
            booking.DurationMinutes = r.EstimatedFlightDurationMinutes ?? booking.DurationMinutes;
            booking.Route = r.Route ?? booking.Route;
            booking.Altitude = ParseAltitude(r.Altitude) ?? booking.Altitude;
            booking.CostIndex = r.CostIndex ?? booking.CostIndex;
            booking.Remarks = r.ReleaseNotes ?? booking.Remarks;
            // A payload field sent empty is filled in: a load factor from the booking, within the
            // aircraft's limit.
            var seats = (int)((aircraft.Mzfw - aircraft.Oew) / 120);
            booking.Passengers = r.Passengers ?? seats * (70 + booking.Id % 25) / 100;
            booking.Luggage = r.HoldLuggagePax ?? booking.Passengers * 3 / 4;
            booking.Cargo = r.Cargo ?? 500 + booking.Id % 7 * 150;
            booking.DispatchId ??= $"DSP{booking.Id}";
            if (r.Release == true) booking.ReleasedAt ??= DateTime.UtcNow;
            if (r.UseSimbrief == true)
            {
                booking.SimbriefRequestedAt = DateTime.UtcNow;
                booking.SimbriefOptions = r.SbOptions;
            }
            booking.UpdatedAt = DateTime.UtcNow;

            return Results.Json(new DispatchResponseDto
            {
                Status = 200,
                Message = "OK",
                DispatchId = booking.DispatchId,
                ReleaseStatus = booking.ReleasedAt == null ? "draft" : "released",
                Booking = ToBookingDto(store, booking)
            });
        });

        PostForAirline<DispatchReleaseRequestDto>(app, store, "dispatch/release", r => r.AirlineId, (r, user, _) =>
        {
            if (store.ActiveBooking(user.Id, r.AirlineId) is not { } booking || booking.DispatchId != r.DispatchId)
                return Fail(404, "INVALID_DISPATCH");
            if (booking.ReleasedAt != null) return Fail(422, "DISPATCH_ALREADY_RELEASED");

            booking.ReleasedAt = DateTime.UtcNow;
            booking.Remarks = r.ReleaseNotes ?? booking.Remarks;
            return Results.Json(new DispatchReleaseResponseDto { Status = 200, Message = "OK", DispatchId = booking.DispatchId, ReleaseStatus = "released", ReleasedAt = booking.ReleasedAt });
        });

        PostForAirline<BookingCancelRequestDto>(app, store, "booking/cancel", r => r.AirlineId, (r, user, _) =>
        {
            if (store.ActiveBooking(user.Id, r.AirlineId) is not { } booking || booking.Id != r.BookingId)
                return Fail(404, "INVALID_BOOKING");

            booking.Status = "cancelled";
            booking.Remarks = r.CancellationReason ?? booking.Remarks;
            return Results.Json(new BookingCancelResponseDto
            {
                Status = 200,
                Message = "OK",
                BookingId = booking.Id,
                BookingStatus = booking.Status,
                DispatchStatus = booking.DispatchId == null ? null : "cancelled"
            });
        });

        PostForAirline<ChangeGateRequestDto>(app, store, "booking/gate", r => r.AirlineId, (r, user, _) =>
        {
            if (store.ActiveBooking(user.Id, r.AirlineId) is not { } booking || booking.Id != r.BookingId)
                return Fail(404, "INVALID_BOOKING");

            var stands = store.Airport(booking.From).Stands;
            if (r.StandId is { } standId)
            {
                if (stands.All(s => s.Id != standId)) return Fail(422, "INVALID_STAND");
                if (store.IsStandOccupied(standId, booking)) return Fail(422, "STAND_OCCUPIED");
                booking.StandId = standId;
                booking.UpdatedAt = DateTime.UtcNow;
            }

            return Results.Json(new ChangeGateResponseDto
            {
                Status = 200,
                Message = "OK",
                Booking = ToBookingDto(store, booking),
                AvailableStands = stands.Select(s => new StandOptionDto
                {
                    Id = s.Id,
                    Name = s.Name,
                    Occupied = s.Id != booking.StandId && store.IsStandOccupied(s.Id, booking)
                }).ToList()
            });
        });

        PostForAirline<PrefileRequestDto>(app, store, "dispatch/prefile", r => r.AirlineId, (r, user, _) =>
        {
            if (store.ActiveBooking(user.Id, r.AirlineId) is not { } booking || booking.DispatchId != r.DispatchId)
                return Fail(404, "INVALID_DISPATCH");

            // A flight plan needs a route and a level.
            var canFile = !string.IsNullOrWhiteSpace(booking.Route) && booking.Altitude != null;
            var query = $"callsign={booking.Callsign}&departure={booking.From}&arrival={booking.To}" +
                        $"&altitude={booking.Altitude}&route={Uri.EscapeDataString(booking.Route ?? "")}";
            return Results.Json(new PrefileResponseDto
            {
                Status = 200,
                Message = "OK",
                VatsimPrefileUrl = canFile ? "https://my.vatsim.net/pilots/flightplan?" + query : null,
                IvaoPrefileUrl = canFile ? "https://fpl.ivao.aero/flight-plans/new?" + query : null
            });
        });
    }

    /// <summary>Where the pilot's last flight for this airline ended, else the pilot's home base.</summary>
    internal static string CurrentAirport(Store store, UserRec user, MembershipRec membership) =>
        store.Pireps.LastOrDefault(p => p.Booking.UserId == user.Id && p.Booking.AirlineId == membership.AirlineId)?.Arrival
        ?? membership.HomeIcao;

    private static int? ParseAltitude(string? altitude) =>
        altitude is null ? null
        : altitude.StartsWith("FL", StringComparison.OrdinalIgnoreCase) && int.TryParse(altitude[2..], out var level) ? level * 100
        : int.TryParse(altitude, out var feet) ? feet : null;

    /// <summary>
    /// The booking's SimBrief plan: pending for a few seconds after it was asked for, then ready,
    /// with fuel worked out from the distance.
    /// </summary>
    public static SimbriefOfpDto? SimbriefOfp(Store store, BookingRec booking)
    {
        if (booking.SimbriefRequestedAt is not { } requestedAt) return null;
        // The plan turns "ready" after a fixed eight seconds, whereas SimBrief takes as long as
        // its planning actually needs.
        if (DateTime.UtcNow - requestedAt < SimbriefDelay) return new SimbriefOfpDto { Status = "pending" };

        var from = store.Airport(booking.From);
        var to = store.Airport(booking.To);
        var distance = Distance(from, to);
        // Trip fuel is a straight line in distance: 1,000 nm gives 3,900, contingency 195 and a
        // ramp figure of 5,695. SimBrief instead works fuel out from aircraft performance and
        // forecast winds.
        var trip = (int)(distance * 3.3 + 600);
        var contingency = trip / 20;
        const int reserve = 1400, taxi = 200;
        var alternate = store.Airports.Where(a => a != to && a != from).MinBy(a => Distance(a, to))!;
        var route = booking.Route ?? "DCT";
        var level = $"FL{(booking.Altitude ?? 30000) / 100}";
        return new SimbriefOfpDto
        {
            Status = "ready",
            Route = route,
            Altitude = level,
            IsEtops = booking.SimbriefOptions?.Etops ?? false,
            AlternateIcao = alternate.Icao,
            FuelTaxi = taxi,
            FuelContingency = contingency,
            FuelReserve = reserve,
            FuelExtra = (int)(booking.SimbriefOptions?.AddedFuel ?? 0),
            FuelUnits = booking.SimbriefOptions?.Units ?? "kgs",
            PlanRamp = taxi + trip + contingency + reserve,
            MinTakeoff = trip + contingency + reserve,
            Messages = [],
            OfpText = $"{booking.Callsign} {from.Icao}-{to.Icao} {level}\n{route}\nTRIP {trip} CONT {contingency} RESV {reserve} TAXI {taxi}\nALTN {alternate.Icao}",
            FetchedAt = requestedAt + SimbriefDelay
        };
    }
}
