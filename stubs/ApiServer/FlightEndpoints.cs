// Stand-in for the airline's web API: what a flight sends and what it leaves behind (location,
// position reports, PIREP, logbook, live map, continuation offers).
using IxlaZa.Core.Helpers;
using IxlaZa.Core.Models.Api;
using static IxlaZa.ApiServer.ApiServerApp;

namespace IxlaZa.ApiServer;

public static class FlightEndpoints
{
    /// <summary>An airport counts within this distance, a stand within this one.</summary>
    private const double AirportRadiusNm = 5, StandRadiusNm = 0.1;

    private static readonly TimeSpan OfferLifetime = TimeSpan.FromMinutes(30);
    private static readonly TimeSpan LiveMapWindow = TimeSpan.FromMinutes(10);

    public static void Map(WebApplication app, Store store)
    {
        Post<LocationRequestDto>(app, store, "location", (r, user) =>
        {
            if (store.Bookings.FirstOrDefault(b => b.Id == r.BookingId && b.UserId == user.Id && b.Status == "active") is not { } booking)
                return Fail(404, "INVALID_BOOKING");

            var airport = store.NearestAirport(r.Latitude, r.Longitude, AirportRadiusNm);
            var stand = airport?.Stands
                .Select(s => (Stand: s, Distance: GreatCircleCalculator.GetDistance(r.Latitude, r.Longitude, s.Latitude, s.Longitude)))
                .Where(s => s.Distance <= StandRadiusNm)
                .OrderBy(s => s.Distance)
                .Select(s => s.Stand)
                .FirstOrDefault();
            var arrival = store.Airport(booking.To);
            // Landing anywhere but the two booked airports is a diversion.
            var diverted = r.Event is "landing" or "shutdown" && airport != null && airport.Icao != booking.From && airport.Icao != booking.To;
            if (diverted) booking.DivertedTo = airport!.Icao;

            return Results.Json(new LocationResponseDto
            {
                Status = 200,
                Message = "OK",
                AirportId = airport?.Id,
                AirportIcao = airport?.Icao,
                AirportIata = airport?.Iata,
                StandId = stand?.Id,
                StandName = stand?.Name,
                IsAtDepartureAirport = airport?.Icao == booking.From,
                IsAtArrivalAirport = airport?.Icao == booking.To,
                HasDiverted = diverted,
                DistanceToArrivalNm = Math.Round(GreatCircleCalculator.GetDistance(r.Latitude, r.Longitude, arrival.Latitude, arrival.Longitude), 1)
            });
        });

        PostForAirline<PositionReportRequestDto>(app, store, "posrep", r => r.AirlineId, (r, user, _) =>
        {
            if (store.ActiveBooking(user.Id, r.AirlineId) is not { } booking || booking.Id != r.BookingId)
                return Fail(404, "INVALID_BOOKING");

            booking.LastPosition = r;
            booking.LastPositionAt = DateTime.UtcNow;
            return Results.Json(new PositionReportResponseDto { Status = 200, Message = "OK", PositionReportId = store.NextId() });
        });

        PostForAirline<PilotReportRequestDto>(app, store, "pirep", r => r.AirlineId, (r, user, _) =>
        {
            if (store.Bookings.FirstOrDefault(b => b.Id == r.BookingId && b.UserId == user.Id && b.AirlineId == r.AirlineId) is not { } booking)
                return Fail(400, "INVALID_BOOKING");
            if (store.Pireps.Any(p => p.Booking == booking)) return Fail(400, "BOOKING_ALREADY_HAS_PIREP");
            if (booking.Status != "active") return Fail(400, "INVALID_BOOKING");

            var landedAt = booking.DivertedTo
                           ?? (booking.LastPosition is { } last ? store.NearestAirport(last.Latitude, last.Longitude, AirportRadiusNm)?.Icao : null)
                           ?? booking.To;
            var flightTime = FlightTime(r.Log);
            var landingRate = r.Touchdowns.Count > 0 ? (int?)Math.Round(r.Touchdowns[0].VerticalSpeedFpm) : null;
            var pirep = new PirepRec
            {
                Id = store.NextId(),
                Booking = booking,
                Log = r.Log,
                Comment = r.Comment,
                Arrival = landedAt,
                FlightTime = flightTime,
                LandingRate = landingRate,
                Points = 10 + (int)flightTime.TotalMinutes / 6 + (landingRate >= -300 ? 5 : 0)
            };
            store.Pireps.Add(pirep);
            booking.Status = "completed";

            // The aircraft stays where it landed.
            var aircraft = store.AircraftOf(booking);
            aircraft.LastDeparture = booking.From;
            aircraft.LastArrival = landedAt;
            aircraft.LocationIcao = landedAt;
            aircraft.StandId = null;
            aircraft.TotalMinutes += (int)flightTime.TotalMinutes;
            aircraft.Cycles++;
            aircraft.LastStateAt = DateTime.UtcNow;

            OfferRec? offer = null;
            if (landedAt != booking.To)
            {
                booking.DivertedTo = landedAt;
                offer = new OfferRec { Diverted = booking, ExpiresAt = DateTimeOffset.UtcNow + OfferLifetime };
                store.Offers.Add(offer);
            }

            return Results.Json(new PilotReportResponseDto
            {
                Status = 200,
                Message = "OK",
                PirepId = pirep.Id,
                PirepUrl = $"{store.BaseUrl}/pireps/{pirep.Id}",
                ContinuationOffer = offer == null ? null : ToOfferDto(store, offer)
            });
        });

        PostForAirline<BookingContinuationRequestDto>(app, store, "booking/continuation", r => r.AirlineId, (r, user, _) =>
        {
            var offer = store.Offers.FirstOrDefault(o => o.Diverted.Id == r.BookingId && o.Diverted.UserId == user.Id);
            if (offer == null) return Fail(422, "NO_CONTINUATION_OFFER");
            if (offer.Continuation != null) return Fail(409, "CONTINUATION_ALREADY_STARTED");
            if (offer.ExpiresAt <= DateTimeOffset.UtcNow) return Fail(422, "CONTINUATION_EXPIRED");

            if (!r.Accept)
            {
                store.Offers.Remove(offer);
                return Results.Json(new BookingContinuationResponseDto { Status = 200, Message = "OK" });
            }
            if (store.ActiveBooking(user.Id, r.AirlineId) != null) return Fail(409, "ACTIVE_BOOKING_EXISTS");

            var diverted = offer.Diverted;
            var continuation = new BookingRec
            {
                Id = store.NextId(),
                UserId = user.Id,
                AirlineId = diverted.AirlineId,
                Callsign = diverted.Callsign,
                FlightNumber = diverted.FlightNumber,
                From = diverted.DivertedTo!,
                To = diverted.To,
                AircraftId = diverted.AircraftId,
                Route = null,
                Altitude = diverted.Altitude,
                CostIndex = diverted.CostIndex,
                DepartureTime = DateTime.UtcNow.AddMinutes(30),
                DurationMinutes = (int)(Distance(store.Airport(diverted.DivertedTo!), store.Airport(diverted.To)) / 7) + 20,
                StandId = store.Airport(diverted.DivertedTo!).Stands.FirstOrDefault(s => !store.IsStandOccupied(s.Id))?.Id
            };
            offer.Continuation = continuation;
            store.Bookings.Add(continuation);
            return Results.Json(new BookingContinuationResponseDto { Status = 200, Message = "OK", Booking = ToBookingDto(store, continuation) });
        });

        PostForAirline<LogbookRequestDto>(app, store, "logbook", r => r.AirlineId, (r, user, _) => Results.Json(new LogbookResponseDto
        {
            Status = 200,
            Message = "OK",
            Pireps = store.Pireps.Where(p => p.Booking.UserId == user.Id && p.Booking.AirlineId == r.AirlineId)
                .OrderByDescending(p => p.SubmittedAt)
                .Select(p => new LogbookPirepDto
                {
                    Id = p.Id,
                    Callsign = p.Booking.Callsign,
                    FlightNumber = p.Booking.FlightNumber,
                    DepartureIcao = p.Booking.From,
                    DepartureName = store.Airport(p.Booking.From).Name,
                    ArrivalIcao = p.Arrival,
                    ArrivalName = store.Airport(p.Arrival).Name,
                    AircraftName = store.AircraftOf(p.Booking).Name,
                    AircraftRegistration = store.AircraftOf(p.Booking).Registration,
                    FlightTime = $"{(int)p.FlightTime.TotalHours}:{p.FlightTime.Minutes:D2}:{p.FlightTime.Seconds:D2}",
                    LandingRate = p.LandingRate,
                    SubmittedAt = p.SubmittedAt,
                    Comment = p.Comment,
                    PirepUrl = $"{store.BaseUrl}/pireps/{p.Id}",
                    Log = p.Log
                }).ToList()
        }));

        // The airline's other flights, each at its last position report.
        PostForAirline<LiveMapRequestDto>(app, store, "live-map", r => r.AirlineId, (r, user, _) =>
        {
            store.AdvanceSeededFlight();
            return Results.Json(new LiveMapResponseDto
        {
            Status = 200,
            Message = "OK",
            AirlineId = r.AirlineId,
            Flights = store.Bookings
                .Where(b => b.AirlineId == r.AirlineId && b.UserId != user.Id && b.Status == "active" &&
                            b.LastPosition != null && DateTime.UtcNow - b.LastPositionAt < LiveMapWindow)
                .Select(b =>
                {
                    var airline = store.Airlines.First(a => a.Id == b.AirlineId);
                    var position = b.LastPosition!;
                    return new LiveMapFlightDto
                    {
                        BookingId = b.Id,
                        Callsign = b.Callsign,
                        FlightNumber = b.FlightNumber,
                        Operator = new LiveMapOperatorDto { Name = airline.Name },
                        PilotName = store.Users.First(u => u.Id == b.UserId).Name,
                        AircraftType = store.AircraftOf(b).FleetCode,
                        DepartureIcao = b.From,
                        ArrivalIcao = b.To,
                        Latitude = position.Latitude,
                        Longitude = position.Longitude,
                        Altitude = position.Altitude,
                        GroundSpeed = position.GroundSpeed,
                        TrueHeading = position.TrueHeading,
                        Phase = position.Phase,
                        DistanceRemaining = position.DistanceRemaining,
                        ReportedAt = b.LastPositionAt
                    };
                }).ToList()
        });
        });
    }

    internal static ContinuationOfferDto ToOfferDto(Store store, OfferRec offer)
    {
        var diversion = store.Airport(offer.Diverted.DivertedTo!);
        var destination = store.Airport(offer.Diverted.To);
        return new ContinuationOfferDto
        {
            BookingId = offer.Diverted.Id,
            ExpiresAt = offer.ExpiresAt,
            DiversionAirport = new ContinuationAirportDto { Icao = diversion.Icao, Iata = diversion.Iata, Name = diversion.Name },
            DestinationAirport = new ContinuationAirportDto { Icao = destination.Icao, Iata = destination.Iata, Name = destination.Name }
        };
    }

    /// <summary>Block time: from pushback (or taxi out) to arrival in the log, else the log's whole span.</summary>
    private static TimeSpan FlightTime(List<LogDto> log)
    {
        if (log.Count == 0) return TimeSpan.Zero;
        var off = log.FirstOrDefault(l => l.Type is "pushback" or "taxi_out")?.TimestampIso ?? log.Min(l => l.TimestampIso);
        var on = log.LastOrDefault(l => l.Type == "arrived")?.TimestampIso ?? log.Max(l => l.TimestampIso);
        return on > off ? on - off : TimeSpan.Zero;
    }
}
