/*
 * Adds up elapsed time across separate start and stop periods, reading timestamps from the
 * injected TimeProvider. _elapsed holds the completed periods and _startTimestamp marks a running
 * one. Elapsed adds the live period on top while running.
 */
namespace IxlaZa.Core.Helpers;

public class ElapsedTimeTracker(TimeProvider timeProvider)
{
    private readonly TimeProvider _timeProvider = timeProvider;
    private TimeSpan _elapsed = TimeSpan.Zero;
    private long? _startTimestamp;

    public bool IsRunning => _startTimestamp.HasValue;
    public TimeSpan Elapsed => _startTimestamp.HasValue
        ? _elapsed + _timeProvider.GetElapsedTime(_startTimestamp.Value, _timeProvider.GetTimestamp())
        : _elapsed;

    public void Start()
    {
        // Calling Start while already running keeps the original start, so no time is lost or
        // counted twice.
        if (_startTimestamp.HasValue) return;
        _startTimestamp = _timeProvider.GetTimestamp();
    }

    public void Stop()
    {
        if (!_startTimestamp.HasValue) return;
        _elapsed += _timeProvider.GetElapsedTime(_startTimestamp.Value, _timeProvider.GetTimestamp());
        _startTimestamp = null;
    }

    public void Reset()
    {
        _elapsed = TimeSpan.Zero;
        _startTimestamp = null;
    }

    /// <summary>
    /// Unlike Reset, this leaves the tracker running from now.
    /// </summary>
    public void Restart()
    {
        _elapsed = TimeSpan.Zero;
        _startTimestamp = _timeProvider.GetTimestamp();
    }

    /// <summary>
    /// Sets the total and leaves the tracker stopped, so Start must be called to resume counting.
    /// </summary>
    public void Restore(TimeSpan elapsed)
    {
        _elapsed = elapsed;
        _startTimestamp = null;
    }
}
