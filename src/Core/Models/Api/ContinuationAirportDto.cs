/*
 * Airport in a continuation, with every field optional, so any of them can be null.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api;

public class ContinuationAirportDto
{
    [JsonPropertyName("icao")]
    public string? Icao { get; set; }

    [JsonPropertyName("iata")]
    public string? Iata { get; set; }

    [JsonPropertyName("name")]
    public string? Name { get; set; }
}
