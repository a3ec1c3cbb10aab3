/*
 * Records the simulator and its connection type as plain strings.
 */
namespace IxlaZa.Core.Models.FlightEvents;

public class SimulatorFlightEvent : FlightEvent
{
    public required string Simulator { get; set; }
    public required string Connection { get; set; }
}
