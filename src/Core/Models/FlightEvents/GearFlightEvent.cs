/*
 * Gear up or down event, with on-ground state, ground altitude and indicated airspeed.
 */
namespace IxlaZa.Core.Models.FlightEvents;

public class GearFlightEvent : FlightEvent
{
    public required bool IsGearDown { get; set; }
    public required bool IsOnGround { get; set; }
    public required double GroundAltitude { get; set; }
    public required double IndicatedAirSpeed { get; set; }
}
