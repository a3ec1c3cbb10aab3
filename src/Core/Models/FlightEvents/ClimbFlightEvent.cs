/*
 * Climb event recording pitch, roll and indicated airspeed.
 */
namespace IxlaZa.Core.Models.FlightEvents;

public class ClimbFlightEvent : FlightEvent
{
    public required double Pitch { get; set; }
    public required double Roll { get; set; }
    public required double IndicatedAirspeed { get; set; }
}
