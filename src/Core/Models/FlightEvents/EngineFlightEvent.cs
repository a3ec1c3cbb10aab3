/*
 * Engine on or off event for a single engine, identified by its number.
 */
namespace IxlaZa.Core.Models.FlightEvents;

public class EngineFlightEvent : FlightEvent
{
    public required int EngineNumber { get; set; }
    public required bool IsEngineOn { get; set; }
}
