/*
 * Snapshot of eight exterior light switches. Each switch is a required bool, so the state of every
 * light must be set on each event.
 */
namespace IxlaZa.Core.Models.FlightEvents;

public class LightsFlightEvent : FlightEvent
{
    public required bool LightsTaxi { get; set; }
    public required bool LightsLanding { get; set; }
    public required bool LightsBeacon { get; set; }
    public required bool LightsStrobe { get; set; }
    public required bool LightsNav { get; set; }
    public required bool LightsLogo { get; set; }
    public required bool LightsWing { get; set; }
    public required bool LightsRunwayTurnoff { get; set; }
}
