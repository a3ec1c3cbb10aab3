/*
 * Kinds of scheduled flight events, from departure parking to shutdown.
 */
namespace IxlaZa.Core.Models.Enums;

public enum ScheduledEventType
{
    DepartureParking,
    Flaps,
    TaxiOverspeed,
    LandingGLoad,
    BounceGLoad,
    TaxiIn,
    Shutdown
}
