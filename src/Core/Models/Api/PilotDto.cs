/*
 * Pilot membership in one airline as received in JSON. Every property is required, so
 * deserialization fails if any is missing, and registered_at is read through
 * UtcDateTimeJsonConverter.
 */
using System.Text.Json.Serialization;
using IxlaZa.Core.Converters;

namespace IxlaZa.Core.Models.Api
{
    public class PilotDto
    {
        [JsonPropertyName("id")]
        public required int Id { get; set; }

        [JsonPropertyName("pilot_id")]
        public required string PilotId { get; set; }

        [JsonPropertyName("airline")]
        public required AirlineDto Airline { get; set; }

        [JsonPropertyName("registered_at")]
        [JsonConverter(typeof(UtcDateTimeJsonConverter))]
        public required DateTime RegisteredAt { get; set; }

        [JsonPropertyName("va_staff")]
        public required bool VaStaff { get; set; }
    }
}
