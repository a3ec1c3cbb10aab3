using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api;

/// <summary>
/// A phase's announcement in the booking's sound pack: the file's URL and its type.
/// </summary>
public class BookingSoundDto
{
    [JsonPropertyName("file")]
    public string? File { get; set; }

    [JsonPropertyName("type")]
    public string? Type { get; set; }
}
