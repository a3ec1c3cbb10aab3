/*
 * A duration split into whole hours, minutes and seconds, all three required when deserializing.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api
{
    public class TimeDto
    {
        [JsonPropertyName("hours")]
        public required int Hours { get; set; }

        [JsonPropertyName("minutes")]
        public required int Minutes { get; set; }

        [JsonPropertyName("seconds")]
        public required int Seconds { get; set; }
    }
}
