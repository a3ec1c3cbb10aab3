/*
 * Lift-off event recording current pitch, maximum pitch, roll and indicated airspeed.
 */
namespace IxlaZa.Core.Models.FlightEvents;

public class LiftOffFlightEvent : FlightEvent
{
    public required double Pitch { get; set; }
    public required double MaxPitch { get; set; }
    public required double Roll { get; set; }
    public required double IndicatedAirSpeed { get; set; }
}
