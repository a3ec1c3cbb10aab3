/*
 * Optional SimBrief flight plan settings sent with a request. Boolean flags switch plan sections,
 * numbers adjust taxi times, fuel and reserves, and strings choose units.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api
{
    /// <summary>
    /// Overridable SimBrief OFP generation options.
    /// All fields are nullable — null = let SimBrief use its own default.
    /// </summary>
    public class SimBriefOptionsDto
    {
        [JsonPropertyName("navlog")]
        public bool? Navlog { get; set; }

        [JsonPropertyName("etops")]
        public bool? Etops { get; set; }

        [JsonPropertyName("stepclimbs")]
        public bool? Stepclimbs { get; set; }

        [JsonPropertyName("tlr")]
        public bool? Tlr { get; set; }

        [JsonPropertyName("notams")]
        public bool? Notams { get; set; }

        [JsonPropertyName("firnot")]
        public bool? Firnot { get; set; }

        /// <summary>
        /// Taxi times are doubles, so fractional values pass through unchanged.
        /// </summary>
        [JsonPropertyName("taxiout")]
        public double? TaxiOut { get; set; }

        [JsonPropertyName("taxiin")]
        public double? TaxiIn { get; set; }

        /// <summary>
        /// AddedFuelUnits is sent alongside this value and names its unit.
        /// </summary>
        [JsonPropertyName("addedfuel")]
        public double? AddedFuel { get; set; }

        [JsonPropertyName("addedfuel_units")]
        public string? AddedFuelUnits { get; set; }

        [JsonPropertyName("contpct")]
        public double? ContPct { get; set; }

        [JsonPropertyName("resvrule")]
        public double? ResvRule { get; set; }

        /// <summary>
        /// An integer count; null leaves the choice to SimBrief.
        /// </summary>
        [JsonPropertyName("altn_count")]
        public int? AltnCount { get; set; }

        [JsonPropertyName("units")]
        public string? Units { get; set; }
    }
}
