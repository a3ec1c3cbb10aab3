/*
 * Position report for a booked flight, pairing a timestamp read and written through
 * UtcDateTimeJsonConverter with position, headings, speeds and progress. The required members must
 * all be set when the object is created, so a report cannot be built without position and progress
 * data. Fuel, load, indicated airspeed and the four control values are nullable and may be left
 * unset.
 */
using System.Text.Json.Serialization;
using IxlaZa.Core.Converters;

namespace IxlaZa.Core.Models.Api
{
    public class PositionReportRequestDto : RequestWithApiKeyDto
    {
        [JsonPropertyName("airline_id")]
        public required int AirlineId { get; set; }

        [JsonPropertyName("booking_id")]
        public required int BookingId { get; set; }

        [JsonPropertyName("timestamp")]
        [JsonConverter(typeof(UtcDateTimeJsonConverter))]
        public required DateTime Timestamp { get; set; }

        /// <summary>
        /// Altitude, headings and speeds are integers, so any fractional values must be rounded or
        /// truncated by the caller before they are assigned.
        /// </summary>
        [JsonPropertyName("altitude")]
        public required int Altitude { get; set; }

        [JsonPropertyName("magnetic_heading")]
        public required int MagneticHeading { get; set; }

        [JsonPropertyName("true_heading")]
        public required int TrueHeading { get; set; }

        [JsonPropertyName("latitude")]
        public required double Latitude { get; set; }

        [JsonPropertyName("longitude")]
        public required double Longitude { get; set; }

        [JsonPropertyName("groundspeed")]
        public required int GroundSpeed { get; set; }

        [JsonPropertyName("indicated_airspeed")]
        public int? IndicatedAirspeed { get; set; }

        [JsonPropertyName("distance_remaining")]
        public required int DistanceRemaining { get; set; }

        /// <summary>
        /// Sent as a plain integer, so both sides must agree on the numbering.
        /// </summary>
        [JsonPropertyName("phase")]
        public required int Phase { get; set; }

        /// <summary>
        /// A preformatted string rather than a number; it is sent exactly as the caller builds it.
        /// </summary>
        [JsonPropertyName("time_remaining")]
        public required string TimeRemaining { get; set; }

        [JsonPropertyName("fuel_kg")]
        public int? FuelKg { get; set; }

        [JsonPropertyName("payload_kg")]
        public int? PayloadKg { get; set; }

        [JsonPropertyName("passengers")]
        public int? Passengers { get; set; }

        /// <summary>
        /// The four control values are doubles that stay null when not set.
        /// </summary>
        [JsonPropertyName("max_throttle_pct")]
        public double? MaxThrottlePct { get; set; }

        [JsonPropertyName("max_bank_angle_deg")]
        public double? MaxBankAngleDeg { get; set; }

        [JsonPropertyName("max_reverse_thrust_pct")]
        public double? MaxReverseThrustPct { get; set; }

        [JsonPropertyName("max_speedbrake_pct")]
        public double? MaxSpeedbrakePct { get; set; }
    }
}
