/*
 * Resume event with a flag that tells whether the simulation has resumed.
 */
namespace IxlaZa.Core.Models.FlightEvents;

public class ResumeFlightEvent : FlightEvent
{
    public required bool IsResumed { get; set; }
}
