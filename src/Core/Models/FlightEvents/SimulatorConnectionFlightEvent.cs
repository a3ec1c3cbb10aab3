/*
 * Simulator connection event that flags whether the connection was lost.
 */
namespace IxlaZa.Core.Models.FlightEvents;

public class SimulatorConnectionFlightEvent : FlightEvent
{
    public required bool IsConnectionLost { get; set; }
}
