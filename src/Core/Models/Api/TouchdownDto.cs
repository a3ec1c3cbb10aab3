using System.Text.Json.Serialization;
using IxlaZa.Core.Converters;

namespace IxlaZa.Core.Models.Api
{
    /// <summary>
    /// One touchdown event; coordinates and time are required, and the measurements default to 0
    /// when absent.
    /// </summary>
    public class TouchdownDto
    {
        /// <summary>
        /// No UTC converter here, unlike other timestamps, so the DateTime kind is serialized as
        /// given.
        /// </summary>
        [JsonPropertyName("timestamp")]
        public required DateTime Timestamp { get; set; }

        [JsonPropertyName("latitude")]
        public required double Latitude { get; set; }

        [JsonPropertyName("longitude")]
        public required double Longitude { get; set; }

        /// <summary>True heading in degrees.</summary>
        [JsonPropertyName("true_heading")]
        public double TrueHeading { get; set; }

        /// <summary>Ground speed in knots.</summary>
        [JsonPropertyName("groundspeed")]
        public double Groundspeed { get; set; }

        /// <summary>Indicated airspeed (IAS) in knots.</summary>
        [JsonPropertyName("indicated_airspeed")]
        public double IndicatedAirspeed { get; set; }

        /// <summary>Vertical speed in feet per minute. Negative = descending.</summary>
        [JsonPropertyName("vertical_speed_fpm")]
        public double VerticalSpeedFpm { get; set; }

        /// <summary>Vertical G-force at touchdown, if available.</summary>
        [JsonPropertyName("g_force")]
        public double? GForce { get; set; }

        /// <summary>Aircraft nose pitch at touchdown, degrees.</summary>
        [JsonPropertyName("pitch")]
        public double Pitch { get; set; }

        /// <summary>Aircraft roll (bank) at touchdown, degrees.</summary>
        [JsonPropertyName("roll")]
        public double Roll { get; set; }

        /// <summary>
        /// Wind values are nullable because they may be unavailable at touchdown.
        /// </summary>
        [JsonPropertyName("wind_direction")]
        public double? WindDirection { get; set; }

        [JsonPropertyName("wind_speed")]
        public double? WindSpeed { get; set; }
    }
}
