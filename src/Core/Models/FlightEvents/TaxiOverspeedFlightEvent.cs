/*
 * Taxi overspeed event with the current ground speed and an optional maximum.
 */
namespace IxlaZa.Core.Models.FlightEvents;

public class TaxiOverspeedFlightEvent : FlightEvent
{
    public required bool IsOverspeed { get; set; }
    public required double GroundSpeed { get; set; }
    public double? MaxGroundSpeed { get; set; }
}
