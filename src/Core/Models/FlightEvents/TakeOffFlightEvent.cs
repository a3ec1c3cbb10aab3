/*
 * Take-off event recording fuel weight and total weight.
 */
namespace IxlaZa.Core.Models.FlightEvents;

public class TakeOffFlightEvent : FlightEvent
{
    public required double FuelWeight { get; set; }
    public required double TotalWeight { get; set; }
}
