/*
 * Event payload with playing and paused flags, both settable after construction.
 */
namespace IxlaZa.Core.Models.Events;

public class SoundEventArgs : EventArgs
{
    public bool IsPlaying { get; set; }
    public bool IsPaused { get; set; }
}
