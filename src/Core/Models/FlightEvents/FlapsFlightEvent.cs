/*
 * Flap change event with a numeric position and a label that defaults to empty. It also records
 * ground state, ground altitude and indicated airspeed.
 */
namespace IxlaZa.Core.Models.FlightEvents;

public class FlapsFlightEvent : FlightEvent
{
    public required int FlapsPosition { get; set; }
    public string FlapsName { get; set; } = string.Empty;
    public required bool IsOnGround { get; set; }
    public required double GroundAltitude { get; set; }
    public required double IndicatedAirspeed { get; set; }
}
