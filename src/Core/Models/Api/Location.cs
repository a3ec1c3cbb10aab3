/*
 * Carries a position report for a booking and the server's answer about where the aircraft is. The
 * request sends coordinates, heading and an optional event tag. The response names any matched
 * stand and airport, and flags departure, arrival and diversion state with the distance to arrival
 * in nautical miles.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api
{
    public class LocationRequestDto : RequestWithApiKeyDto
    {
        [JsonPropertyName("latitude")]
        public required double Latitude { get; set; }

        [JsonPropertyName("longitude")]
        public required double Longitude { get; set; }

        /// <summary>
        /// Heading is an int while coordinates are doubles, so a fractional heading must be rounded
        /// before sending.
        /// </summary>
        [JsonPropertyName("heading")]
        public required int Heading { get; set; }

        [JsonPropertyName("booking_id")]
        public required int BookingId { get; set; }

        /// <summary>
        /// Omitted from the JSON when null, so the event key appears only when one is set.
        /// </summary>
        [JsonPropertyName("event")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string? Event { get; set; }
    }

    public class LocationResponseDto : ResponseDto
    {
        /// <summary>
        /// The stand and airport details are nullable, so a reply without them leaves these fields
        /// null.
        /// </summary>
        [JsonPropertyName("stand_id")]
        public int? StandId { get; set; }

        [JsonPropertyName("stand_name")]
        public string? StandName { get; set; }

        [JsonPropertyName("airport_id")]
        public int? AirportId { get; set; }

        [JsonPropertyName("world_airport_id")]
        public int? WorldAirportId { get; set; }

        [JsonPropertyName("airport_icao")]
        public string? AirportIcao { get; set; }

        [JsonPropertyName("airport_iata")]
        public string? AirportIata { get; set; }

        /// <summary>
        /// These four values are required, so a reply missing any of them fails to deserialize.
        /// </summary>
        [JsonPropertyName("is_at_departure_airport")]
        public required bool IsAtDepartureAirport { get; set; }

        [JsonPropertyName("is_at_arrival_airport")]
        public required bool IsAtArrivalAirport { get; set; }

        [JsonPropertyName("has_diverted")]
        public required bool HasDiverted { get; set; }

        [JsonPropertyName("distance_to_arrival_nm")]
        public required double DistanceToArrivalNm { get; set; }
    }
}
