/*
 * Flight event recording the stand name where the aircraft is parked for departure.
 */
namespace IxlaZa.Core.Models.FlightEvents;

public class DepartureParkingFlightEvent : FlightEvent
{
    public required string Stand { get; set; }
}
