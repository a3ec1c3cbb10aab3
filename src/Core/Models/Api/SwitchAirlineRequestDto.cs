/*
 * Asks the server to make the given airline the active one.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api
{
    public class SwitchAirlineRequestDto : RequestWithApiKeyDto
    {
        [JsonPropertyName("airline_id")]
        public required int AirlineId { get; set; }
    }
}
