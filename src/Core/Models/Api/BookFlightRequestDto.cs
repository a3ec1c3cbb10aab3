/*
 * Request body for booking a flight. The airline, route and aircraft ids are required, while the
 * route string, altitude, departure time and cost index are optional.
 */
using System.Text.Json.Serialization;
using IxlaZa.Core.Converters;

namespace IxlaZa.Core.Models.Api;

public class BookFlightRequestDto : RequestWithApiKeyDto
{
    [JsonPropertyName("airline_id")]
    public required int AirlineId { get; set; }

    [JsonPropertyName("route_id")]
    public required int RouteId { get; set; }

    [JsonPropertyName("aircraft_id")]
    public required int AircraftId { get; set; }

    [JsonPropertyName("route")]
    public string? Route { get; set; }

    [JsonPropertyName("altitude")]
    public int? Altitude { get; set; }

    /// <summary>
    /// The nullable UTC converter keeps null supported and handles any value that is not null.
    /// </summary>
    [JsonPropertyName("departure_time")]
    [JsonConverter(typeof(UtcNullableDateTimeJsonConverter))]
    public DateTime? DepartureTime { get; set; }

    /// <summary>
    /// The cost index goes over the wire as a string, not as a number.
    /// </summary>
    [JsonPropertyName("cost_index")]
    public string? CostIndex { get; set; }
}
