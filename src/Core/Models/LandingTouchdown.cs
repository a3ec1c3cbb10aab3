/*
 * One touchdown reading, collected in FlightState.Touchdowns and passed on in Pirep. GForce and
 * the wind values are nullable; every other reading is a plain double.
 */
using System;

namespace IxlaZa.Core.Models
{
    public class LandingTouchdown
    {
        public DateTime TimestampUtc { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double TrueHeading { get; set; }
        public double GroundSpeed { get; set; }
        public double IndicatedAirspeed { get; set; }
        public double VerticalSpeed { get; set; }
        public double? GForce { get; set; }
        public double Pitch { get; set; }
        public double Roll { get; set; }
        public double? WindDirection { get; set; }
        public double? WindSpeed { get; set; }
    }
}
