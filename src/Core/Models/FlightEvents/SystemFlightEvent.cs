/*
 * Records the application version and operating system as strings.
 */
namespace IxlaZa.Core.Models.FlightEvents;

public class SystemFlightEvent : FlightEvent
{
    public required string IxlaZaVersion { get; set; }
    public required string OperatingSystem { get; set; }
}
