/*
 * Holds one snapshot of live simulator data: which simulator and connection, the aircraft in use,
 * position, attitude, altitudes, speeds, engines and controls, weights, configuration, sim status,
 * wind, lights and doors. Connection and EngineRunning must be set on creation. Every other member
 * may keep its default.
 */
using IxlaZa.Core.Models.Enums;

namespace IxlaZa.Core.Models
{
    public class FlightData
    {
        /// <summary>
        /// Not required, so it keeps the enum's default value unless it is assigned.
        /// </summary>
        public FlightSimulator FlightSimulator { get; set; }
        public required string                 Connection            { get; set; }
        /// <summary>
        /// Nullable, so a snapshot can exist without aircraft details.
        /// </summary>
        public          AircraftInfo?          Aircraft              { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double HeadingTrue { get; set; }
        public double HeadingMagnetic { get; set; }
        public double Pitch { get; set; }
        public double Roll { get; set; }
        public double Altitude { get; set; }
        public double AltitudeAboveGround { get; set; }
        public double AltitudeIndicated { get; set; }
        public double IndicatedAirspeed { get; set; }
        public double GroundSpeed { get; set; }
        public double VerticalSpeed { get; set; }
        /// <summary>
        /// Kept apart from VerticalSpeed, so a touchdown rate can be stored alongside the current
        /// rate.
        /// </summary>
        public double VerticalSpeedTouchdown { get; set; }
        public double VerticalAcceleration { get; set; }
        /// <summary>
        /// Nothing in this class ties EngineCount to the length of EngineRunning or keeps the two
        /// equal.
        /// </summary>
        public int EngineCount { get; set; }
        public required bool[] EngineRunning { get; set; }
        public double ThrottleLeverPositionPercent { get; set; }
        public double ReverseThrustPercent { get; set; }
        public double SpeedbrakeDeployedPercent { get; set; }
        public bool AutopilotEngaged { get; set; }
        public bool AutothrottleEngaged { get; set; }
        public bool ApuRunning { get; set; }
        public double FuelWeight { get; set; }
        public double TotalWeight { get; set; }
        public int Flaps { get; set; }
        public bool IsGearDown { get; set; }
        public bool IsOnGround { get; set; }
        public bool IsSlewMode { get; set; }
        public bool HasCrashed { get; set; }
        public bool IsPaused { get; set; }
        public bool IsInMenu { get; set; }
        public double SimRate { get; set; }
        public double FramesPerSecond { get; set; }
        /// <summary>
        /// Unlike the other readings, the wind values are nullable, so a snapshot may carry no
        /// wind.
        /// </summary>
        public double? WindDirection { get; set; }
        public double? WindSpeed { get; set; }
        public bool LightsTaxi { get; set; }
        public bool LightsLanding { get; set; }
        public bool LightsBeacon { get; set; }
        public bool LightsStrobe { get; set; }
        public bool LightsNav { get; set; }
        public bool LightsLogo { get; set; }
        public bool LightsWing { get; set; }
        public bool LightsRunwayTurnoff { get; set; }
        public bool IsAnyDoorOpen { get; set; }
    }
}
