/*
 * Wraps the API client for timetable use: loading flights for an airline, booking a flight, and
 * reading the user's airlines and pilot profile, turning each response's DTOs into app models. A
 * flight names its eligible aircraft either by ids into the response's shared aircraft list or by
 * embedded objects. GetFlightsAsync resolves both forms into EligibleAircraft lists and counts the
 * ids it cannot resolve. GetPilotAsync combines a user request with a pilot request and fills the
 * booking fields with placeholders.
 */
using IxlaZa.Core.Converters;
using IxlaZa.Core.Logging;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Api;

namespace IxlaZa.Core.Services
{
    public class TimetableService : ITimetableService
    {
        private static readonly log4net.ILog Log = AppLogger.For<TimetableService>();

        /// <summary>
        /// Assigned once in the constructor; every public method calls through it and lets its
        /// exceptions reach the caller.
        /// </summary>
        private IApiClientV1 apiClient;

        public TimetableService(IApiClientV1 apiClient)
        {
            this.apiClient = apiClient;
        }

        public async Task<TimetableResult> GetFlightsAsync(int airlineId, string? callsignParameterId = null)
        {
            Log.Debug($"Fetching timetable for airline {airlineId}, callsign scope {callsignParameterId ?? "(pilot default)"}");

            TimetableResponseDto response = await apiClient.Timetable(new TimetableRequestDto
            {
                AirlineId = airlineId,
                CallsignParameterId = callsignParameterId
            });

            // If the server replaced the requested scope, this is only logged; the result still
            // carries the server's SelectedCallsign, so callers see the server's choice.
            if (callsignParameterId != null && response.SelectedCallsign != callsignParameterId)
            {
                Log.Info($"Timetable scope {callsignParameterId} was not honoured; server applied {response.SelectedCallsign ?? "(none)"}");
            }

            // Keyed by aircraft id; if an id appears twice in the response, the last entry wins.
            var aircraftCatalog = new Dictionary<int, EligibleAircraft>();
            foreach (BookingAircraftDto aircraft in response.Aircraft)
            {
                aircraftCatalog[aircraft.Id] = ToEligibleAircraft(aircraft);
            }

            int unresolvedAircraftIds = 0;
            // The closure captures unresolvedAircraftIds, so passing it by ref lets every flight
            // add to one counter. ToList forces every flight to be mapped before the check below;
            // with a deferred Select, that check would still see zero.
            var flights = response.Flights.Select(f =>
                ToTimetableFlight(f, aircraftCatalog, ref unresolvedAircraftIds)).ToList();
            if (unresolvedAircraftIds > 0)
            {
                Log.Warn($"Timetable referenced {unresolvedAircraftIds} aircraft ids that were missing from the aircraft catalog");
            }

            return new TimetableResult
            {
                Flights = flights,
                SelectedCallsign = response.SelectedCallsign,
                CurrentAirportIcao = response.CurrentAirport?.Icao,
                AvailableCallsigns = response.AvailableCallsigns.Select(c => new CallsignOption
                {
                    Key = c.Key,
                    Label = c.Label,
                    Code = c.Code,
                    Count = c.Count
                }).ToList()
            };
        }

        private static EligibleAircraft ToEligibleAircraft(BookingAircraftDto aircraft)
        {
            return new EligibleAircraft
            {
                Id = aircraft.Id,
                Name = aircraft.Name,
                Registration = aircraft.Registration,
                FleetName = aircraft.FleetName,
                State = AircraftStateConverter.Convert(aircraft.State)
            };
        }

        private static TimetableFlight ToTimetableFlight(
            TimetableFlightDto f,
            Dictionary<int, EligibleAircraft> aircraftCatalog,
            ref int unresolvedAircraftIds)
        {
            List<EligibleAircraft> eligible;
            // Ids take precedence when present: with ids [3, 7] and only 3 in the catalog, the
            // flight gets aircraft 3 and the counter rises by 1, even if embedded aircraft were
            // also sent.
            if (f.EligibleAircraftIds.Count > 0)
            {
                eligible = new List<EligibleAircraft>(f.EligibleAircraftIds.Count);
                foreach (int aircraftId in f.EligibleAircraftIds)
                {
                    if (aircraftCatalog.TryGetValue(aircraftId, out EligibleAircraft? resolved))
                    {
                        eligible.Add(resolved);
                    }
                    else
                    {
                        unresolvedAircraftIds++;
                    }
                }
            }
            else
            {
                // An empty id list falls back to the embedded aircraft, which are mapped directly
                // and add nothing to the counter.
                eligible = f.EligibleAircraft.Select(ToEligibleAircraft).ToList();
            }

            return new TimetableFlight
            {
                Id = f.Id,
                Callsign = f.Callsign,
                FlightNumber = f.FlightNumber,
                AircraftType = f.AircraftType,
                DepartureIcao = f.DepartureAirportIcao,
                DepartureIata = f.DepartureAirportIata,
                DepartureName = f.DepartureAirportName,
                ArrivalIcao = f.ArrivalAirportIcao,
                ArrivalIata = f.ArrivalAirportIata,
                ArrivalName = f.ArrivalAirportName,
                DepartureTime = f.DepartureTime,
                ArrivalTime = f.ArrivalTime,
                DistanceNm = f.DistanceNm,
                DepartureGate = f.DepartureGate,
                Route = f.Route,
                Altitude = f.Altitude,
                CostIndex = f.CostIndex,
                Remarks = f.Remarks,
                EligibleAircraft = eligible
            };
        }

        public async Task<BookFlightResponseDto> BookFlightAsync(int airlineId, int flightId, int aircraftId, string? route = null, int? altitude = null, DateTime? departureTime = null, string? costIndex = null)
        {
            Log.Debug($"Booking flight {flightId} for airline {airlineId}");

            // The flight id is sent as RouteId. A blank or whitespace route or cost index becomes
            // null, so "  " is not sent, while altitude and departure time pass through as given.
            return await apiClient.BookFlight(new BookFlightRequestDto
            {
                AirlineId = airlineId,
                RouteId = flightId,
                AircraftId = aircraftId,
                Route = string.IsNullOrWhiteSpace(route) ? null : route,
                Altitude = altitude,
                DepartureTime = departureTime,
                CostIndex = string.IsNullOrWhiteSpace(costIndex) ? null : costIndex
            });
        }

        public async Task<List<Airline>> GetAirlinesAsync()
        {
            Log.Debug("Fetching airline memberships for timetable");

            UserResponseDto userResponse = await apiClient.User(new UserRequestDto());

            // Builds one Airline per membership in the user response, in server order, with
            // AccentColor mapped to AccentColorHex.
            return userResponse.User.Airlines.Select(a => new Airline
            {
                Id = a.Id,
                Name = a.Name,
                Prefix = a.Prefix,
                LogoUrlLight = a.LogoUrlLight,
                LogoUrlDark = a.LogoUrlDark,
                AccentColorHex = a.AccentColor,
                NavigraphLinked = a.NavigraphLinked
            }).ToList();
        }

        public async Task<Pilot> GetPilotAsync(int airlineId)
        {
            Log.Debug($"Fetching pilot data for airline {airlineId}");

            UserResponseDto userResponse = await apiClient.User(new UserRequestDto());
            // First throws InvalidOperationException when the user has no membership with this id,
            // and it does so before the pilot request is sent.
            AirlineDto airline = userResponse.User.Airlines.First(a => a.Id == airlineId);

            PilotResponseDto pilotResponse = await apiClient.Pilot(new PilotRequestDto { AirlineId = airlineId });

            return new Pilot
            {
                Id = userResponse.User.Id,
                Username = string.IsNullOrWhiteSpace(pilotResponse.PilotId) ? (pilotResponse.Username ?? string.Empty) : pilotResponse.PilotId,
                PirepCount = pilotResponse.Stats.Pireps,
                TotalTime = new TimeSpan(pilotResponse.Stats.TimeFlown.Hours, pilotResponse.Stats.TimeFlown.Minutes, pilotResponse.Stats.TimeFlown.Seconds),
                TotalPoints = pilotResponse.Stats.TotalPoints,
                MemberSince = pilotResponse.MemberSince,
                Rank = new Rank { Name = pilotResponse.Rank?.Name ?? "Pilot" },
                Airline = new Airline
                {
                    Id = airline.Id,
                    Name = airline.Name,
                    Prefix = airline.Prefix,
                    LogoUrlLight = airline.LogoUrlLight,
                    LogoUrlDark = airline.LogoUrlDark,
                    AccentColorHex = airline.AccentColor,
                    NavigraphLinked = airline.NavigraphLinked
                },
                Booking = new Booking
                {
                    Id = 0,
                    Callsign = string.Empty,
                    FlightNumber = string.Empty,
                    Departure = new Airport { Ident = "----", Name = "Unknown", Latitude = 0, Longitude = 0 },
                    Arrival = new Airport { Ident = "----", Name = "Unknown", Latitude = 0, Longitude = 0 },
                    DepartureTime = DateTime.UtcNow,
                    ArrivalTime = DateTime.UtcNow,
                    AircraftName = "Unknown",
                    AircraftRegistration = "Unknown"
                },
                Alerts = new List<Alert>()
            };
        }
    }
}
