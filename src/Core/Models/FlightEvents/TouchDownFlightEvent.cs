/*
 * Touchdown event that holds a list of landing samples. Each sample records ground altitude,
 * vertical speed and acceleration, gear state, pitch, roll, indicated airspeed and frame rate.
 */
namespace IxlaZa.Core.Models.FlightEvents;

public class TouchDownFlightEvent : FlightEvent
{
    /// <summary>
    /// The list must be assigned because it is required, but it may still be empty.
    /// </summary>
    public required List<LandingDataItem> LandingData { get; set; }
}

public class LandingDataItem
{
    public required double GroundAltitude { get; set; }
    public required double VerticalSpeed { get; set; }
    public required double VerticalAcceleration { get; set; }
    public required bool IsGearDown { get; set; }
    public required double Pitch { get; set; }
    public required double Roll { get; set; }
    public required double IndicatedAirSpeed { get; set; }
    public required double FramesPerSecond { get; set; }
}
