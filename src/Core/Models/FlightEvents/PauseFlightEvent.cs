/*
 * Pause event with a flag that tells whether the simulation is paused.
 */
namespace IxlaZa.Core.Models.FlightEvents;

public class PauseFlightEvent : FlightEvent
{
    public required bool IsPaused { get; set; }
}
