/*
 * Deboarding event whose duration is optional and may stay null.
 */
namespace IxlaZa.Core.Models.FlightEvents;

public class DeboardingFlightEvent : FlightEvent
{
    public required bool IsDeboardingComplete { get; set; }
    public TimeSpan? DeboardingDuration { get; set; }
}
