/*
 * A stand the pilot can choose; occupied reads as false when the server leaves it out.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api;

public class StandOptionDto
{
    [JsonPropertyName("id")]
    public required int Id { get; set; }

    [JsonPropertyName("name")]
    public required string Name { get; set; }

    [JsonPropertyName("occupied")]
    public bool Occupied { get; set; }
}
