/*
 * Flight event recording the aircraft in use by addon, name, type designator and livery. IsChange
 * is set when the event marks a change of aircraft.
 */
namespace IxlaZa.Core.Models.FlightEvents;

public class AircraftFlightEvent : FlightEvent
{
    public required string AddonName { get; set; }
    public required string Name { get; set; }
    public required string TypeDesignator { get; set; }
    public required string Livery { get; set; }
    public required bool IsChange { get; set; }
}
