/*
 * A chat message and its sender as sent by the server, used both for history and for live
 * MessageSent events; text fields start empty and the user starts as a blank object rather than
 * null.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api;

public class ChatMessageDto
{
    [JsonPropertyName("id")]
    public int Id { get; set; }

    [JsonPropertyName("room")]
    public string Room { get; set; } = string.Empty;

    [JsonPropertyName("message")]
    public string Message { get; set; } = string.Empty;

    [JsonPropertyName("user")]
    public ChatUserDto User { get; set; } = new();

    /// <summary>
    /// Nullable, so a message without a creation time still deserialises.
    /// </summary>
    [JsonPropertyName("created_at")]
    public DateTimeOffset? CreatedAt { get; set; }
}

public class ChatUserDto
{
    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;

    [JsonPropertyName("pilot_id")]
    public string? PilotId { get; set; }
}
