/*
 * Pilot statistics in which every field is required. Hours is a string, while TimeFlown splits a
 * duration into integer hours, minutes and seconds.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api
{
    public class StatsDto
    {
        [JsonPropertyName("hours")]
        public required string Hours { get; set; }

        [JsonPropertyName("pireps")]
        public required int Pireps { get; set; }

        [JsonPropertyName("landing_rate")]
        public required int LandingRate { get; set; }

        [JsonPropertyName("total_points")]
        public required int TotalPoints { get; set; }

        [JsonPropertyName("time_flown")]
        public required TimeDto TimeFlown { get; set; }
    }
}
