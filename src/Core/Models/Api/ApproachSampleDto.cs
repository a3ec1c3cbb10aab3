/*
 * Represents one approach telemetry sample with snake_case JSON keys: time, position, altitudes,
 * speeds, vertical speed, attitude, flaps, gear and ground state, plus optional wind.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api;

public class ApproachSampleDto
{
    [JsonPropertyName("timestamp")]
    public required DateTime Timestamp { get; set; }

    [JsonPropertyName("latitude")]
    public required double Latitude { get; set; }

    [JsonPropertyName("longitude")]
    public required double Longitude { get; set; }

    /// <summary>
    /// Numeric and bool members that are not required default to 0 or false when their key is
    /// absent. Because of this, a real zero cannot be told apart from a missing value.
    /// </summary>
    [JsonPropertyName("altitude_msl")]
    public double AltitudeMsl { get; set; }

    [JsonPropertyName("altitude_agl")]
    public double AltitudeAgl { get; set; }

    [JsonPropertyName("indicated_airspeed")]
    public double IndicatedAirspeed { get; set; }

    [JsonPropertyName("groundspeed")]
    public double Groundspeed { get; set; }

    [JsonPropertyName("vertical_speed_fpm")]
    public double VerticalSpeedFpm { get; set; }

    [JsonPropertyName("true_heading")]
    public double TrueHeading { get; set; }

    [JsonPropertyName("pitch")]
    public double Pitch { get; set; }

    [JsonPropertyName("roll")]
    public double Roll { get; set; }

    [JsonPropertyName("flaps")]
    public int Flaps { get; set; }

    [JsonPropertyName("gear_down")]
    public bool GearDown { get; set; }

    [JsonPropertyName("on_ground")]
    public bool OnGround { get; set; }

    /// <summary>
    /// Both wind fields are nullable, so a missing reading stays null instead of becoming 0.
    /// </summary>
    [JsonPropertyName("wind_direction")]
    public double? WindDirection { get; set; }

    [JsonPropertyName("wind_speed")]
    public double? WindSpeed { get; set; }
}
