using IxlaZa.Core.Models;

namespace IxlaZa.Core.Helpers;
/// <summary>
/// Keeps flight data samples no older than the max window, measured against the newest flight time
/// added; samples are assumed to arrive in increasing flight-time order.
/// </summary>
public class SlidingWindowFlightData
{
    private readonly TimeSpan _maxWindowSize;
    private readonly LinkedList<(TimeSpan FlightTime, DateTime Timestamp, FlightData FlightData)> _values;

    public SlidingWindowFlightData(TimeSpan maxWindowSize)
    {
        _maxWindowSize = maxWindowSize;
        _values = new LinkedList<(TimeSpan FlightTime, DateTime Timestamp, FlightData FlightData)>();
    }

    public void Clear()
    {
        _values.Clear();
    }

    public void Add(TimeSpan flightTime, DateTime timestamp, FlightData flightData)
    {
        // Add the new data point
        _values.AddLast((flightTime, timestamp, flightData));

        // Remove outdated values
        RemoveOldValues(flightTime);
    }

    /// <summary>
    /// Trims from the front only, so out-of-order flight times can leave older samples behind later
    /// ones.
    /// </summary>
    private void RemoveOldValues(TimeSpan currentTime)
    {
        // Remove values older than the window size
        while (_values.Count > 0 && (currentTime - _values.First!.Value.FlightTime) > _maxWindowSize)
        {
            _values.RemoveFirst();
        }
    }

    public (TimeSpan FlightTime, DateTime Timestamp, FlightData FlightData)? GetValueFrom(TimeSpan timeAgo)
    {
        // Returns the oldest sample within the requested span, or null when history does not yet
        // reach back that far.
        return GetValuesInWindow(timeAgo)?[0];
    }

    /// <summary>
    /// Returns null when empty, or when the oldest sample is newer than the window start unless
    /// allowSmallerWindow accepts partial history.
    /// </summary>
    public List<(TimeSpan FlightTime, DateTime Timestamp, FlightData FlightData)>? GetValuesInWindow(TimeSpan windowSize, bool allowSmallerWindow = false)
    {
        if (_values.Count == 0) return null;

        TimeSpan windowStart = _values.Last!.Value.FlightTime - windowSize;
        List<(TimeSpan FlightTime, DateTime Timestamp, FlightData FlightData)>? valuesInWindow =
            _values.Where(v => v.FlightTime >= windowStart).ToList();

        // A window that starts exactly on the oldest sample counts as full.
        return _values.First!.Value.FlightTime > windowStart && !allowSmallerWindow ? null : valuesInWindow;
    }
}
