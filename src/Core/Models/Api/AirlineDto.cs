/*
 * Holds one airline as it arrives in JSON, including its display settings (light and dark logo
 * URLs and an accent colour), an optional current booking, a prefix and a unit preference.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api;

public class AirlineDto
{
    [JsonPropertyName("id")]
    public required int Id { get; set; }

    [JsonPropertyName("name")]
    public required string Name { get; set; }

    [JsonPropertyName("username")]
    public required string Username { get; set; }

    [JsonPropertyName("logo_url_light")]
    public required string LogoUrlLight { get; set; }

    [JsonPropertyName("logo_url_dark")]
    public required string LogoUrlDark { get; set; }

    [Obsolete("Deprecated by the API; use NavigraphLinked. Kept so older payloads still parse.")]
    [JsonPropertyName("simbrief_username")]
    public string? SimbriefUsername { get; set; }

    /// <summary>
    /// NavigraphLinked and EnableImperialUnits are plain bools, so a missing key deserializes to
    /// false.
    /// </summary>
    [JsonPropertyName("navigraph_linked")]
    public bool NavigraphLinked { get; set; }

    [JsonPropertyName("accent_color")]
    public required string AccentColor { get; set; }

    /// <summary>
    /// This is null when the payload carries no booking. When present, it has the AirlineBookingDto
    /// shape.
    /// </summary>
    [JsonPropertyName("booking")]
    public AirlineBookingDto? Booking { get; set; }

    [JsonPropertyName("prefix")]
    public required string Prefix { get; set; }

    [JsonPropertyName("enable_imperial_units")]
    public bool EnableImperialUnits { get; set; }
}
