/*
 * Autothrottle on or off event, with the ground altitude and indicated airspeed at that moment.
 */
namespace IxlaZa.Core.Models.FlightEvents;

public class AutothrottleFlightEvent : FlightEvent
{
    public required bool IsAutothrottleOn { get; set; }
    public required double GroundAltitude { get; set; }
    public required double IndicatedAirSpeed { get; set; }
}
