/*
 * Landing event with the landing distance in feet, fuel weight and total weight. The diversion
 * distance defaults to null and the diversion airport to empty unless they are set.
 */
namespace IxlaZa.Core.Models.FlightEvents;

public class LandingFlightEvent : FlightEvent
{
    public required double LandingDistanceFeet { get; set; }
    public required double FuelWeight { get; set; }
    public required double TotalWeight { get; set; }
    public double? DiversionDistance { get; set; }
    public string DiversionAirport { get; set; } = string.Empty;
}
