/*
 * Lifecycle stages exposed by IApplicationService.ApplicationState, running from logged out to
 * flight ended.
 */
namespace IxlaZa.Core.Models.Enums;

public enum ApplicationState
{
    LoggedOut,
    LoggedIn,
    PilotSelected,
    PilotAccepted,
    ReadyToStart,
    FlightStarted,
    FlightEnded
}
