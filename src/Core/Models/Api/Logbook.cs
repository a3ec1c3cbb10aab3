/*
 * Request and response for an airline's logbook. The response holds a list of LogbookPirepDto
 * entries, each with route, aircraft, timing and landing data, an optional comment and link, and
 * its own list of LogDto entries. Both lists start empty, so absent keys yield empty lists, and
 * only each entry's id is required.
 */
using System;
using System.Collections.Generic;
using IxlaZa.Core.Converters;
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api
{
    public class LogbookRequestDto : RequestWithApiKeyDto
    {
        [JsonPropertyName("airline_id")]
        public required int AirlineId { get; set; }
    }

    public class LogbookResponseDto : ResponseDto
    {
        [JsonPropertyName("pireps")]
        public List<LogbookPirepDto> Pireps { get; set; } = new List<LogbookPirepDto>();
    }

    public class LogbookPirepDto
    {
        [JsonPropertyName("id")]
        public required int Id { get; set; }

        [JsonPropertyName("callsign")]
        public string? Callsign { get; set; }

        [JsonPropertyName("flight_number")]
        public string? FlightNumber { get; set; }

        [JsonPropertyName("departure_icao")]
        public string? DepartureIcao { get; set; }

        [JsonPropertyName("departure_name")]
        public string? DepartureName { get; set; }

        [JsonPropertyName("arrival_icao")]
        public string? ArrivalIcao { get; set; }

        [JsonPropertyName("arrival_name")]
        public string? ArrivalName { get; set; }

        [JsonPropertyName("aircraft_name")]
        public string? AircraftName { get; set; }

        [JsonPropertyName("aircraft_registration")]
        public string? AircraftRegistration { get; set; }

        /// <summary>
        /// Flight time is kept as text; nothing here parses it into a TimeSpan.
        /// </summary>
        [JsonPropertyName("flight_time")]
        public string? FlightTime { get; set; }

        /// <summary>
        /// Nullable, so an entry without a landing rate reads as null rather than 0.
        /// </summary>
        [JsonPropertyName("landing_rate")]
        public int? LandingRate { get; set; }

        /// <summary>
        /// Read through the nullable UTC converter.
        /// </summary>
        [JsonPropertyName("submitted_at")]
        [JsonConverter(typeof(UtcNullableDateTimeJsonConverter))]
        public DateTime? SubmittedAt { get; set; }

        [JsonPropertyName("comment")]
        public string? Comment { get; set; }

        [JsonPropertyName("pirep_url")]
        public string? PirepUrl { get; set; }

        /// <summary>
        /// Starts empty, so an entry without a log key still has an empty list.
        /// </summary>
        [JsonPropertyName("log")]
        public List<LogDto> Log { get; set; } = new List<LogDto>();
    }
}
