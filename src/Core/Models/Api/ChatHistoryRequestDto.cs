/*
 * Requests past chat messages for one room of an airline; BeforeId and Limit are optional and stay
 * null unless the caller sets them.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api
{
    public class ChatHistoryRequestDto : RequestWithApiKeyDto
    {
        [JsonPropertyName("room")]
        public required string Room { get; set; }

        [JsonPropertyName("airline_id")]
        public required int AirlineId { get; set; }

        [JsonPropertyName("before_id")]
        public int? BeforeId { get; set; }

        [JsonPropertyName("limit")]
        public int? Limit { get; set; }
    }
}
