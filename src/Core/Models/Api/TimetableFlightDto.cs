/*
 * One scheduled flight from an airline timetable. Id, callsign, flight number and the departure
 * and arrival airport codes and names are required. Times, distance, route details, remarks and
 * gate are optional and stay null when absent. Departure and arrival times are read through
 * UtcNullableDateTimeJsonConverter.
 */
using System.Text.Json.Serialization;
using IxlaZa.Core.Converters;

namespace IxlaZa.Core.Models.Api
{
    public class TimetableFlightDto
    {
        [JsonPropertyName("id")]
        public required int Id { get; set; }

        [JsonPropertyName("callsign")]
        public required string Callsign { get; set; }

        [JsonPropertyName("flight_number")]
        public required string FlightNumber { get; set; }

        [JsonPropertyName("aircraft_type")]
        public string? AircraftType { get; set; }

        [JsonPropertyName("departure_airport_icao")]
        public required string DepartureAirportIcao { get; set; }

        [JsonPropertyName("departure_airport_iata")]
        public required string DepartureAirportIata { get; set; }

        [JsonPropertyName("departure_airport_name")]
        public required string DepartureAirportName { get; set; }

        [JsonPropertyName("arrival_airport_icao")]
        public required string ArrivalAirportIcao { get; set; }

        [JsonPropertyName("arrival_airport_iata")]
        public required string ArrivalAirportIata { get; set; }

        [JsonPropertyName("arrival_airport_name")]
        public required string ArrivalAirportName { get; set; }

        [JsonPropertyName("departure_time")]
        [JsonConverter(typeof(UtcNullableDateTimeJsonConverter))]
        public DateTime? DepartureTime { get; set; }

        [JsonPropertyName("arrival_time")]
        [JsonConverter(typeof(UtcNullableDateTimeJsonConverter))]
        public DateTime? ArrivalTime { get; set; }

        /// <summary>
        /// A whole number that stays null when the distance is omitted.
        /// </summary>
        [JsonPropertyName("distance_nm")]
        public int? DistanceNm { get; set; }

        [JsonPropertyName("route")]
        public string? Route { get; set; }

        /// <summary>
        /// Altitude and cost index are strings, so values are kept exactly as the server formats
        /// them.
        /// </summary>
        [JsonPropertyName("altitude")]
        public string? Altitude { get; set; }

        [JsonPropertyName("cost_index")]
        public string? CostIndex { get; set; }

        [JsonPropertyName("remarks")]
        public string? Remarks { get; set; }

        [JsonPropertyName("departure_gate")]
        public string? DepartureGate { get; set; }

        /// <summary>
        /// Both eligibility lists start empty, so they can be enumerated without a null check when
        /// the fields are absent.
        /// </summary>
        [JsonPropertyName("eligible_aircraft")]
        public List<BookingAircraftDto> EligibleAircraft { get; set; } = [];

        /// <summary>
        /// Ids and full aircraft records arrive separately, and nothing here checks that the two
        /// lists agree.
        /// </summary>
        [JsonPropertyName("eligible_aircraft_ids")]
        public List<int> EligibleAircraftIds { get; set; } = [];
    }
}
