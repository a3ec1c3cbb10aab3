/*
 * Step climb event recording indicated altitude, pitch and indicated airspeed.
 */
namespace IxlaZa.Core.Models.FlightEvents;

public class StepClimbFlightEvent : FlightEvent
{
    public required double IndicatedAltitude { get; set; }
    public required double Pitch { get; set; }
    public required double IndicatedAirspeed { get; set; }
}
