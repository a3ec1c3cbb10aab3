/*
 * Holds a time-ordered series of numeric samples and computes statistics over a trailing window,
 * measured back from the newest sample's timestamp. Add appends at the tail and drops head samples
 * that are more than the maximum window older than the new one, which keeps memory bounded while
 * timestamps increase. Every statistic goes through GetValuesInWindow. It returns null when there
 * is no data or when the stored history does not yet reach back the full requested window.
 */
namespace IxlaZa.Core.Helpers;
public class SlidingWindowStatistics
{
    private readonly TimeSpan _maxWindowSize;
    private readonly LinkedList<(TimeSpan timestamp, DateTime realTime, double value)> _values;

    public SlidingWindowStatistics(TimeSpan maxWindowSize)
    {
        _maxWindowSize = maxWindowSize;
        _values = new LinkedList<(TimeSpan timestamp, DateTime realTime, double value)>();
    }

    public void Clear()
    {
        _values.Clear();
    }

    public void Add(TimeSpan timestamp, DateTime realTime, double value)
    {
        // Add the new data point
        _values.AddLast((timestamp, realTime, value));

        // Remove outdated values
        RemoveOldValues(timestamp);
    }

    private void RemoveOldValues(TimeSpan currentTime)
    {
        // Remove values older than the window size
        while (_values.Count > 0 && (currentTime - _values.First!.Value.timestamp) > _maxWindowSize)
        {
            _values.RemoveFirst();
        }
    }

    public List<(TimeSpan timestamp, DateTime realTime, double value)>? GetValuesInWindow(TimeSpan windowSize)
    {
        if (_values.Count == 0) return null;

        TimeSpan windowStart = _values.Last!.Value.timestamp - windowSize;
        List<(TimeSpan timestamp, DateTime realTime, double value)>? valuesInWindow =
            _values.Where(v => v.timestamp >= windowStart).ToList();

        // The result is null unless the oldest stored sample is at or before the window start.
        // With samples at 0 to 10 s, a 5 s window returns the six samples from 5 to 10 s, while a
        // 20 s window returns null. With increasing timestamps, a window longer than the maximum
        // always gives null.
        return _values.First!.Value.timestamp > windowStart ? null : valuesInWindow;
    }

    public double? Average(TimeSpan windowSize)
    {
        var valuesInWindow = GetValuesInWindow(windowSize);
        return valuesInWindow?.Average(x => x.value);
    }

    public double? StandardDeviation(TimeSpan windowSize)
    {
        var valuesInWindow = GetValuesInWindow(windowSize);
        if (valuesInWindow == null) return null;

        double avg = valuesInWindow.Average(x => x.value);
        // This is the population deviation: the squared deviations are divided by the sample
        // count, not by count minus one.
        return Math.Sqrt(valuesInWindow.Sum(x => Math.Pow(x.value - avg, 2)) / valuesInWindow.Count);
    }

    public double? Min(TimeSpan windowSize)
    {
        var valuesInWindow = GetValuesInWindow(windowSize);
        return valuesInWindow?.Min(x => x.value);
    }

    public double? Max(TimeSpan windowSize)
    {
        var valuesInWindow = GetValuesInWindow(windowSize);
        return valuesInWindow?.Max(x => x.value);
    }

    public double? Median(TimeSpan windowSize)
    {
        var valuesInWindow = GetValuesInWindow(windowSize);
        if (valuesInWindow == null) return null;

        var sortedValues = valuesInWindow.Select(x => x.value).OrderBy(x => x).ToList();
        int count = sortedValues.Count;
        int mid = count / 2;

        // An even count averages the two middle values: 1, 3, 5, 7 gives (3 + 5) / 2 = 4.
        return count % 2 == 0
            ? (sortedValues[mid - 1] + sortedValues[mid]) / 2.0
            : sortedValues[mid];
    }
}
