/*
 * On-block event with flight duration and fuel weight. The stand defaults to an empty string.
 */
namespace IxlaZa.Core.Models.FlightEvents;

public class OnBlockFlightEvent : FlightEvent
{
    public string Stand { get; set; } = string.Empty;
    public required TimeSpan FlightDuration { get; set; }
    public required double FuelWeight { get; set; }
}
