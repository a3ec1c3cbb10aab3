/*
 * Pairs a sound file with a type label; both must be set at construction.
 */
namespace IxlaZa.Core.Models
{
    public class Sound
    {
        public required string File { get; set; }
        public required string Type { get; set; }
    }
}
