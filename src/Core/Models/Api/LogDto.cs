using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api;

/// <summary>
/// One line of a flight's log: Timestamp is the short "HH:mm:ss" form, TimestampIso the full time.
/// </summary>
public class LogDto
{
    [JsonPropertyName("timestamp")]
    public required string Timestamp { get; set; }

    [JsonPropertyName("timestamp_iso")]
    public required DateTime TimestampIso { get; set; }

    [JsonPropertyName("type")]
    public required string Type { get; set; }

    [JsonPropertyName("message")]
    public required string Message { get; set; }
}
