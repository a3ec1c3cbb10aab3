/*
 * Describes one booked flight as it arrives in JSON: its id, callsign and flight number, an
 * optional aircraft type, and the departure and arrival airports, each given by ICAO code, IATA
 * code and name.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api;

public class AirlineBookingDto
{
    [JsonPropertyName("id")]
    public required int Id { get; set; }

    [JsonPropertyName("callsign")]
    public required string Callsign { get; set; }

    [JsonPropertyName("flight_number")]
    public required string FlightNumber { get; set; }

    /// <summary>
    /// AircraftType is the only optional member. Every other property uses the C# required
    /// modifier, which must be satisfied when the object is built in code and which
    /// System.Text.Json enforces when deserializing.
    /// </summary>
    [JsonPropertyName("aircraft_type")]
    public string? AircraftType { get; set; }

    [JsonPropertyName("departure_airport_icao")]
    public required string DepartureAirportIcao { get; set; }

    [JsonPropertyName("departure_airport_iata")]
    public required string DepartureAirportIata { get; set; }

    [JsonPropertyName("departure_airport_name")]
    public required string DepartureAirportName { get; set; }

    [JsonPropertyName("arrival_airport_icao")]
    public required string ArrivalAirportIcao { get; set; }

    [JsonPropertyName("arrival_airport_iata")]
    public required string ArrivalAirportIata { get; set; }

    [JsonPropertyName("arrival_airport_name")]
    public required string ArrivalAirportName { get; set; }
}
