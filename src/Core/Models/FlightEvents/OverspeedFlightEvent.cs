/*
 * Overspeed start or end event, together with the maximum speed.
 */
namespace IxlaZa.Core.Models.FlightEvents;

public class OverspeedFlightEvent : FlightEvent
{
    public required bool IsOverspeed { get; set; }
    public required double MaxSpeed { get; set; }
}
