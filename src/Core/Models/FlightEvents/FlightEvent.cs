/*
 * Abstract base for the flight events, holding a wall-clock timestamp and the elapsed flight time.
 * Both members are required, so each derived event must set them.
 */
namespace IxlaZa.Core.Models.FlightEvents;

public abstract class FlightEvent
{
    public required DateTime Timestamp { get; set; }
    public required TimeSpan FlightTime { get; set; }
}
