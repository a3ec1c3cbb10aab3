/*
 * Holds the fixed string codes for event log entries as compile-time constants, so callers in this
 * assembly use a named member instead of repeating a raw string. The type is internal and static
 * and has no state. Nothing here converts or validates; it is only a set of names.
 */
namespace IxlaZa.Core.Converters;

/// <summary>
/// Backend-defined event types for FlightEvent.event_log.
/// </summary>
internal static class EventLogTypes
{
    /// <summary>
    /// Each value is lowercase snake_case. The string value, not the member name, is what reaches
    /// the log, so renaming a member changes nothing there, while editing a value changes what is
    /// written.
    /// </summary>
    public const string Date = "date";
    public const string Aircraft = "aircraft";
    public const string ParkingDeparture = "parking_departure";
    public const string ParkingArrival = "parking_arrival";
    public const string EngineOn = "engine_on";
    public const string Pushback = "pushback";
    public const string Flaps = "flaps";
    public const string TaxiOut = "taxi_out";
    public const string Takeoff = "takeoff";
    public const string LiftOff = "liftoff";
    public const string Climb = "climb";
    public const string Gear = "gear";
    public const string Cruise = "cruise";
    public const string StepClimb = "step_climb";
    public const string Descent = "descent";
    public const string Approach = "approach";
    public const string FinalApproach = "final_approach";
    public const string GoAround = "go_around";
    public const string Touchdown = "touchdown";
    public const string LandingReportTitle = "landing_report_title";
    public const string LandingReportItem = "landing_report_item";
    public const string Bounce = "bounce";
    public const string Landed = "landed";
    public const string TaxiIn = "taxi_in";
    public const string EngineOff = "engine_off";
    public const string Arrived = "arrived";
    public const string FlightEnded = "flight_ended";
    /// <summary>
    /// Several codes come in on/off or entered/left pairs, such as Pause and Unpause or
    /// StallEntered and StallLeft, and each half is its own distinct value.
    /// </summary>
    public const string Pause = "pause";
    public const string Unpause = "unpause";
    public const string SimRate = "sim_rate";
    public const string SimRateNormal = "sim_rate_normal";
    public const string SlewOn = "slew_on";
    public const string SlewOff = "slew_off";
    public const string Diverted = "diverted";
    public const string Crashed = "crashed";
    public const string FuelIncreased = "fuel_increased";
    public const string AircraftChanged = "aircraft_changed";
    public const string OverspeedEntered = "overspeed_entered";
    public const string OverspeedLeft = "overspeed_left";
    public const string StallEntered = "stall_entered";
    public const string StallLeft = "stall_left";
    public const string RejectedTakeoff = "rejected_takeoff";
    public const string TaxiOverspeedEntered = "taxi_overspeed_entered";
    public const string TaxiOverspeedLeft = "taxi_overspeed_left";
    public const string ConnectionLost = "connection_lost";
    public const string ConnectionReestablished = "connection_reestablished";
    public const string Simulator = "simulator";
    public const string SimulatorConnection = "simulator_connection";
    public const string OperatingSystem = "operating_system";
}
