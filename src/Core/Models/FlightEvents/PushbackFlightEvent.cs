/*
 * Pushback event that records the fuel weight at pushback.
 */
namespace IxlaZa.Core.Models.FlightEvents;

public class PushbackFlightEvent : FlightEvent
{
    public required double FuelWeight { get; set; }
}
