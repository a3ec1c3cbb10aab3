/*
 * Maps a JSON object with snake_case keys onto an aircraft's reported state through
 * System.Text.Json. A nested object holds the last flight's endpoints. Every property is nullable,
 * so a key that is missing from the payload leaves its property null.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api;

public class AircraftStateDto
{
    [JsonPropertyName("status")]
    public string? Status { get; set; }

    [JsonPropertyName("airport_id")]
    public int? AirportId { get; set; }

    [JsonPropertyName("airport_icao")]
    public string? AirportIcao { get; set; }

    [JsonPropertyName("airport_iata")]
    public string? AirportIata { get; set; }

    [JsonPropertyName("stand_id")]
    public int? StandId { get; set; }

    [JsonPropertyName("stand_name")]
    public string? StandName { get; set; }

    [JsonPropertyName("fuel_kg")]
    public int? FuelKg { get; set; }

    [JsonPropertyName("payload_kg")]
    public int? PayloadKg { get; set; }

    [JsonPropertyName("passengers")]
    public int? Passengers { get; set; }

    [JsonPropertyName("cargo_kg")]
    public int? CargoKg { get; set; }

    [JsonPropertyName("total_flight_minutes")]
    public int? TotalFlightMinutes { get; set; }

    [JsonPropertyName("total_cycles")]
    public int? TotalCycles { get; set; }

    /// <summary>
    /// This is null when the payload has no last_flight object. When it is present, either ICAO
    /// code inside it can still be null on its own.
    /// </summary>
    [JsonPropertyName("last_flight")]
    public AircraftStateLastFlightDto? LastFlight { get; set; }

    /// <summary>
    /// No converter is attached here, so last_state_at goes through the default System.Text.Json
    /// DateTime handling, unlike ServerTime in AuthResponseDto.
    /// </summary>
    [JsonPropertyName("last_state_at")]
    public DateTime? LastStateAt { get; set; }
}

public class AircraftStateLastFlightDto
{
    [JsonPropertyName("departure_icao")]
    public string? DepartureIcao { get; set; }

    [JsonPropertyName("arrival_icao")]
    public string? ArrivalIcao { get; set; }
}
