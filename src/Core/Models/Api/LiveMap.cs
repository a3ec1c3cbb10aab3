/*
 * Request and response for an airline's live map: one request per airline returns a list of
 * LiveMapFlightDto snapshots. Each snapshot holds identity, route endpoints, operator, position,
 * motion fields and a report time. Apart from the booking id, every flight field is nullable, so a
 * report lacking coordinates still deserializes with null latitude and longitude.
 */
using System;
using IxlaZa.Core.Converters;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api
{
    public class LiveMapRequestDto : RequestWithApiKeyDto
    {
        [JsonPropertyName("airline_id")]
        public required int AirlineId { get; set; }
    }

    public class LiveMapResponseDto : ResponseDto
    {
        /// <summary>
        /// A plain int that is not required, so an absent key yields 0.
        /// </summary>
        [JsonPropertyName("airline_id")]
        public int AirlineId { get; set; }

        /// <summary>
        /// Starts empty, so a reply without flights gives an empty list.
        /// </summary>
        [JsonPropertyName("flights")]
        public List<LiveMapFlightDto> Flights { get; set; } = new List<LiveMapFlightDto>();
    }

    public class LiveMapFlightDto
    {
        /// <summary>
        /// Non-nullable and not required, so a missing booking_id reads as 0.
        /// </summary>
        [JsonPropertyName("booking_id")]
        public int BookingId { get; set; }

        [JsonPropertyName("callsign")]
        public string? Callsign { get; set; }

        [JsonPropertyName("flight_number")]
        public string? FlightNumber { get; set; }

        [JsonPropertyName("operator")]
        public LiveMapOperatorDto? Operator { get; set; }

        [JsonPropertyName("pilot_name")]
        public string? PilotName { get; set; }

        [JsonPropertyName("aircraft_type")]
        public string? AircraftType { get; set; }

        [JsonPropertyName("departure_icao")]
        public string? DepartureIcao { get; set; }

        [JsonPropertyName("arrival_icao")]
        public string? ArrivalIcao { get; set; }

        [JsonPropertyName("latitude")]
        public double? Latitude { get; set; }

        [JsonPropertyName("longitude")]
        public double? Longitude { get; set; }

        [JsonPropertyName("altitude")]
        public int? Altitude { get; set; }

        [JsonPropertyName("groundspeed")]
        public int? GroundSpeed { get; set; }

        [JsonPropertyName("true_heading")]
        public double? TrueHeading { get; set; }

        /// <summary>
        /// The phase arrives as a raw integer; no mapping to an enum is applied here.
        /// </summary>
        [JsonPropertyName("phase")]
        public int? Phase { get; set; }

        [JsonPropertyName("distance_remaining")]
        public double? DistanceRemaining { get; set; }

        /// <summary>
        /// Read through the nullable UTC converter.
        /// </summary>
        [JsonPropertyName("reported_at")]
        [JsonConverter(typeof(UtcNullableDateTimeJsonConverter))]
        public DateTime? ReportedAt { get; set; }
    }
}
