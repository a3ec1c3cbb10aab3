/*
 * Slew mode event with a flag that tells whether slew mode is on.
 */
namespace IxlaZa.Core.Models.FlightEvents;

public class SlewModeFlightEvent : FlightEvent
{
    public required bool IsSlewMode { get; set; }
}
