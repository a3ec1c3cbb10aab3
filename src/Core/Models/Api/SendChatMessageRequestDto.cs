/*
 * Body for sending a chat message: room, airline id and text are all required, on top of the API
 * key carried by the base request.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api;

public class SendChatMessageRequestDto : RequestWithApiKeyDto
{
    [JsonPropertyName("room")]
    public required string Room { get; set; }

    [JsonPropertyName("airline_id")]
    public required int AirlineId { get; set; }

    [JsonPropertyName("message")]
    public required string Message { get; set; }
}
