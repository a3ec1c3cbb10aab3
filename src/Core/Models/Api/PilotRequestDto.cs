/*
 * Request for the pilot profile tied to one airline, keyed by airline_id.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api
{
    public class PilotRequestDto : RequestWithApiKeyDto
    {
        [JsonPropertyName("airline_id")]
        public required int AirlineId { get; set; }
    }
}
