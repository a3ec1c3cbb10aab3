/*
 * Bounce event capturing vertical speed and vertical acceleration, gear state, pitch, roll and
 * indicated airspeed. Every one of these values must be set.
 */
namespace IxlaZa.Core.Models.FlightEvents;

public class BounceFlightEvent : FlightEvent
{
    public required double VerticalSpeed { get; set; }
    public required double VerticalAcceleration { get; set; }
    public required bool IsGearDown { get; set; }
    public required double Pitch { get; set; }
    public required double Roll { get; set; }
    public required double IndicatedAirspeed { get; set; }
}
