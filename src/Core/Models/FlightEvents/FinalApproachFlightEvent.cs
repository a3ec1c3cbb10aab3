/*
 * Final approach event recording the indicated airspeed.
 */
namespace IxlaZa.Core.Models.FlightEvents;

public class FinalApproachFlightEvent : FlightEvent
{
    public required double IndicatedAirspeed { get; set; }
}
