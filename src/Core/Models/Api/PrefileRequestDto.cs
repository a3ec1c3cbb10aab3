/*
 * Asks for network prefile links for one dispatch, identified by airline_id and a string
 * dispatch_id.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api
{
    public class PrefileRequestDto : RequestWithApiKeyDto
    {
        [JsonPropertyName("airline_id")]
        public required int AirlineId { get; set; }

        [JsonPropertyName("dispatch_id")]
        public required string DispatchId { get; set; }
    }
}
