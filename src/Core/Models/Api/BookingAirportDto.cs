/*
 * Airport of a booking as the server sends it: id, identifier, name and position are required, the
 * information link is optional.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api;

public class BookingAirportDto
{
    [JsonPropertyName("id")]
    public required int Id { get; set; }

    [JsonPropertyName("identifier")]
    public required string Identifier { get; set; }

    [JsonPropertyName("name")]
    public required string Name { get; set; }

    /// <summary>
    /// Because these are required members, deserialisation throws when the server leaves latitude
    /// or longitude out.
    /// </summary>
    [JsonPropertyName("latitude")]
    public required double Latitude { get; set; }

    [JsonPropertyName("longitude")]
    public required double Longitude { get; set; }

    [JsonPropertyName("airport_information_url")]
    public string? AirportInformationUrl { get; set; }
}
