/*
 * Simulation rate change event, with the rate held as a decimal.
 */
namespace IxlaZa.Core.Models.FlightEvents;

public class SimulationRateFlightEvent : FlightEvent
{
    public required decimal SimulationRate { get; set; }
}
