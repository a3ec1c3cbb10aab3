/*
 * Boarding event whose duration is optional and may stay null.
 */
namespace IxlaZa.Core.Models.FlightEvents;

public class BoardingFlightEvent : FlightEvent
{
    public required bool IsBoardingComplete { get; set; }
    public TimeSpan? BoardingDuration { get; set; }
}
