/*
 * Names one audio playback device and says whether it is the default.
 */
namespace IxlaZa.Core.Models
{
    public class PlaybackDevice
    {
        public required string Name { get; set; }
        public required bool IsDefault { get; set; }
    }
}
