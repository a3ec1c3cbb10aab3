/*
 * Flight event recording whether the APU is on or off at that moment.
 */
namespace IxlaZa.Core.Models.FlightEvents;

public class ApuFlightEvent : FlightEvent
{
    public required bool IsApuOn { get; set; }
}
