/*
 * One timestamped snapshot taken on approach: position, altitude above sea and ground, speeds,
 * attitude, flap setting, gear and ground state, and optional wind.
 */
using System;

namespace IxlaZa.Core.Models
{
    public class ApproachSample
    {
        public DateTime TimestampUtc { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double AltitudeMsl { get; set; }
        public double AltitudeAgl { get; set; }
        public double IndicatedAirspeed { get; set; }
        public double GroundSpeed { get; set; }
        public double VerticalSpeed { get; set; }
        public double TrueHeading { get; set; }
        public double Pitch { get; set; }
        public double Roll { get; set; }

        public int Flaps { get; set; }
        public bool IsGearDown { get; set; }
        public bool IsOnGround { get; set; }
        /// <summary>
        /// Wind values are nullable, so a sample may carry no wind data.
        /// </summary>
        public double? WindDirection { get; set; }
        public double? WindSpeed { get; set; }
    }
}
