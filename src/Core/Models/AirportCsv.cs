/*
 * One airport row with name, identifier and coordinates, plus an IATA code that defaults to empty
 * when not set.
 */
namespace IxlaZa.Core.Models;

public class AirportCsv
{
    public required string Name      { get; set; }
    public string          Iata      { get; set; } = string.Empty;
    public required string Ident     { get; set; }
    public required double Latitude  { get; set; }
    public required double Longitude { get; set; }
}
