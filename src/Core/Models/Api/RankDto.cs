/*
 * A rank's name, required, with an optional image link.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api;

public class RankDto
{
    [JsonPropertyName("name")]
    public required string Name { get; set; }

    [JsonPropertyName("image")]
    public string? Image { get; set; }
}
