/*
 * Stall start or end event, together with the minimum speed.
 */
namespace IxlaZa.Core.Models.FlightEvents;

public class StallFlightEvent : FlightEvent
{
    public required bool IsStall { get; set; }
    public required double MinSpeed { get; set; }
}
