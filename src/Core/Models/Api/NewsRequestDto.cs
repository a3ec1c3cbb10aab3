/*
 * Request body asking for one airline's news, keyed by airline_id plus the inherited keys.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api
{
    public class NewsRequestDto : RequestWithApiKeyDto
    {
        [JsonPropertyName("airline_id")]
        public required int AirlineId { get; set; }
    }
}
