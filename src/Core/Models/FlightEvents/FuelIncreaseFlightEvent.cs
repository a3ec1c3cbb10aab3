/*
 * Fuel increase event with the fuel weight before and after the increase.
 */
namespace IxlaZa.Core.Models.FlightEvents;

public class FuelIncreaseFlightEvent : FlightEvent
{
    public required double FuelWeightFrom { get; set; }
    public required double FuelWeightTo { get; set; }
}
