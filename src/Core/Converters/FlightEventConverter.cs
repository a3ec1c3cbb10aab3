/*
 * Turns recorded flight events into lists of display log entries, each holding a time-of-day
 * string, the full timestamp, a type tag and an English message. The public ConvertEvent matches
 * the event's runtime type and hands it to a private overload for that type. A type with no arm is
 * logged as an error and gives an empty list. Most overloads build one entry through SingleLog;
 * the aircraft, touchdown, landing and on-block overloads can give several, kept in the order they
 * are added. The class holds no state besides the static logger, so calls need no particular
 * order.
 */
namespace IxlaZa.Core.Converters;

using IxlaZa.Core.Logging;
using System.Globalization;
using IxlaZa.Core.Models.Api;
using IxlaZa.Core.Models.FlightEvents;
using ILog = log4net.ILog;

public class FlightEventConverter : IFlightEventConverter
{
    /// <summary>
    /// Static logger shared by every instance; in this class it is written to only when an event
    /// type has no conversion.
    /// </summary>
    private static readonly ILog Log = AppLogger.For<FlightEventConverter>();

    /// <summary>
    /// Returns the entries for one event, or an empty list for an unrecognised type. Each arm's
    /// call binds at compile time to the private overload for the pattern variable's declared type.
    /// If that overload is removed, the call binds back to this public method with the same object,
    /// which matches the same arm again and recurses without end.
    /// </summary>
    public List<LogDto> ConvertEvent(FlightEvent flightEvent)
    {
        // Arms are tested top to bottom and the first type match wins. A subtype must therefore
        // sit above any base type it derives from, or it will be handled by the base type's
        // overload.
        return flightEvent switch
        {
            SystemFlightEvent systemFlightEvent => ConvertEvent(systemFlightEvent),
            SimulatorFlightEvent simulatorFlightEvent => ConvertEvent(simulatorFlightEvent),
            AircraftFlightEvent aircraftChangeFlightEvent => ConvertEvent(aircraftChangeFlightEvent),
            DepartureParkingFlightEvent departureParkingFlightEvent => ConvertEvent(departureParkingFlightEvent),
            EngineFlightEvent engineFlightEvent => ConvertEvent(engineFlightEvent),
            PushbackFlightEvent pushbackFlightEvent => ConvertEvent(pushbackFlightEvent),
            FlapsFlightEvent flapsFlightEvent => ConvertEvent(flapsFlightEvent),
            TaxiOutFlightEvent taxiOutFlightEvent => ConvertEvent(taxiOutFlightEvent),
            TaxiInFlightEvent taxiInFlightEvent => ConvertEvent(taxiInFlightEvent),
            TakeOffFlightEvent takeOffFlightEvent => ConvertEvent(takeOffFlightEvent),
            LiftOffFlightEvent liftOffFlightEvent => ConvertEvent(liftOffFlightEvent),
            ClimbFlightEvent climbFlightEvent => ConvertEvent(climbFlightEvent),
            GearFlightEvent gearFlightEvent => ConvertEvent(gearFlightEvent),
            CruiseFlightEvent cruiseFlightEvent => ConvertEvent(cruiseFlightEvent),
            StepClimbFlightEvent stepClimbFlightEvent => ConvertEvent(stepClimbFlightEvent),
            DescentFlightEvent descentFlightEvent => ConvertEvent(descentFlightEvent),
            ApproachFlightEvent approachFlightEvent => ConvertEvent(approachFlightEvent),
            FinalApproachFlightEvent finalApproachFlightEvent => ConvertEvent(finalApproachFlightEvent),
            GoAroundFlightEvent goAroundFlightEvent => ConvertEvent(goAroundFlightEvent),
            TouchDownFlightEvent touchDownFlightEvent => ConvertEvent(touchDownFlightEvent),
            BounceFlightEvent bounceFlightEvent => ConvertEvent(bounceFlightEvent),
            LandingFlightEvent landingFlightEvent => ConvertEvent(landingFlightEvent),
            OnBlockFlightEvent onBlockFlightEvent => ConvertEvent(onBlockFlightEvent),
            PauseFlightEvent pauseFlightEvent => ConvertEvent(pauseFlightEvent),
            SimulationRateFlightEvent simulationRateFlightEvent => ConvertEvent(simulationRateFlightEvent),
            SlewModeFlightEvent slewModeFlightEvent => ConvertEvent(slewModeFlightEvent),
            CrashFlightEvent crashFlightEvent => ConvertEvent(crashFlightEvent),
            FuelIncreaseFlightEvent fuelIncreaseFlightEvent => ConvertEvent(fuelIncreaseFlightEvent),
            OverspeedFlightEvent overspeedFlightEvent => ConvertEvent(overspeedFlightEvent),
            StallFlightEvent stallFlightEvent => ConvertEvent(stallFlightEvent),
            RejectedTakeOffFlightEvent rejectedTakeOffFlightEvent => ConvertEvent(rejectedTakeOffFlightEvent),
            TaxiOverspeedFlightEvent taxiOverspeedFlightEvent => ConvertEvent(taxiOverspeedFlightEvent),
            SimulatorConnectionFlightEvent simulatorConnectionFlightEvent => ConvertEvent(simulatorConnectionFlightEvent),
            ResumeFlightEvent resumeFlightEvent => ConvertEvent(resumeFlightEvent),
            LightsFlightEvent lightsFlightEvent => ConvertEvent(lightsFlightEvent),
            BoardingFlightEvent boardingFlightEvent => ConvertEvent(boardingFlightEvent),
            DeboardingFlightEvent deboardingFlightEvent => ConvertEvent(deboardingFlightEvent),
            AutopilotFlightEvent autopilotFlightEvent => ConvertEvent(autopilotFlightEvent),
            AutothrottleFlightEvent autothrottleFlightEvent => ConvertEvent(autothrottleFlightEvent),
            ApuFlightEvent apuFlightEvent => ConvertEvent(apuFlightEvent),
            _ => UnknownEvent(flightEvent)
        };
    }

    /// <summary>
    /// Fallback for event types with no arm above. It records the runtime type name as an error and
    /// returns an empty list, so callers get no entries rather than an exception.
    /// </summary>
    private List<LogDto> UnknownEvent(FlightEvent flightEvent)
    {
        Log.Error($"Unknown flight event: {flightEvent.GetType()}");
        return [];
    }

    /// <summary>
    /// Produces two entries sharing the event time: a header line with the version and the event
    /// date in yyyy.MM.dd form, then the operating system line.
    /// </summary>
    private List<LogDto> ConvertEvent(SystemFlightEvent flightEvent)
    {
        return new List<LogDto>
        {
            CreateLog($"bellaVia-Connect {flightEvent.IxlaZaVersion} {flightEvent.Timestamp:yyyy.MM.dd}", EventLogTypes.Date, flightEvent.Timestamp),
            CreateLog($"OS: {flightEvent.OperatingSystem}", EventLogTypes.OperatingSystem, flightEvent.Timestamp)
        };
    }

    /// <summary>
    /// Produces the connection entry first and the simulator name entry second, both with the event
    /// timestamp.
    /// </summary>
    private List<LogDto> ConvertEvent(SimulatorFlightEvent flightEvent)
    {
        return new List<LogDto>
        {
            CreateLog($"Simulator Connection: {flightEvent.Connection}", EventLogTypes.SimulatorConnection, flightEvent.Timestamp),
            CreateLog($"Simulator: {flightEvent.Simulator}", EventLogTypes.Simulator, flightEvent.Timestamp)
        };
    }

    /// <summary>
    /// Builds zero to four entries: addon, aircraft name, type designator and livery, in that
    /// order. Each field is skipped when null, empty or whitespace, so an event with all four blank
    /// gives an empty list.
    /// </summary>
    private List<LogDto> ConvertEvent(AircraftFlightEvent flightEvent)
    {
        List<LogDto> logs = new List<LogDto>();
        // For a change event, every message label gets the " changed" suffix, e.g. "Livery
        // changed: X" instead of "Livery: X".
        string changedSuffix = flightEvent.IsChange ? " changed" : string.Empty;
        // One type tag is used for all entries of the event, chosen by the same IsChange flag as
        // the suffix.
        string messageType = flightEvent.IsChange ? EventLogTypes.AircraftChanged : EventLogTypes.Aircraft;
        if (!string.IsNullOrWhiteSpace(flightEvent.AddonName))
        {
            // The value is trimmed before it is printed; the blank check above has already ruled
            // out null here.
            logs.Add(CreateLog($"Addon{changedSuffix}: {flightEvent.AddonName.Trim()}", messageType, flightEvent.Timestamp));
        }
        if (!string.IsNullOrWhiteSpace(flightEvent.Name))
        {
            logs.Add(CreateLog($"Aircraft{changedSuffix}: {flightEvent.Name.Trim()}", messageType, flightEvent.Timestamp));
        }
        if (!string.IsNullOrWhiteSpace(flightEvent.TypeDesignator))
        {
            logs.Add(CreateLog($"Aircraft Type{changedSuffix}: {flightEvent.TypeDesignator.Trim()}", messageType, flightEvent.Timestamp));
        }
        if (!string.IsNullOrWhiteSpace(flightEvent.Livery))
        {
            logs.Add(CreateLog($"Livery{changedSuffix}: {flightEvent.Livery.Trim()}", messageType, flightEvent.Timestamp));
        }
        return logs;
    }

    private List<LogDto> ConvertEvent(DepartureParkingFlightEvent flightEvent) =>
        SingleLog($"Departing from stand {flightEvent.Stand}", EventLogTypes.ParkingDeparture, flightEvent.Timestamp);

    /// <summary>
    /// One entry whose message and type tag are both picked by IsEngineOn; the engine number is
    /// printed as given.
    /// </summary>
    private List<LogDto> ConvertEvent(EngineFlightEvent flightEvent)
    {
        string message = flightEvent.IsEngineOn
            ? $"Engine {flightEvent.EngineNumber} is on"
            : $"Engine {flightEvent.EngineNumber} is off";
        string messageType = flightEvent.IsEngineOn ? EventLogTypes.EngineOn : EventLogTypes.EngineOff;
        return SingleLog(message, messageType, flightEvent.Timestamp);
    }

    /// <summary>
    /// Fuel weight is rounded to whole kilograms for the message.
    /// </summary>
    private List<LogDto> ConvertEvent(PushbackFlightEvent flightEvent) =>
        SingleLog($"Pushing back with {Math.Round(flightEvent.FuelWeight)} kg of fuel", EventLogTypes.Pushback,
            flightEvent.Timestamp);

    /// <summary>
    /// On the ground the message carries only the flap position, plus the flap name in parentheses
    /// when the name is non-empty. In the air it also appends the rounded ground altitude in feet
    /// and the indicated airspeed in knots.
    /// </summary>
    private List<LogDto> ConvertEvent(FlapsFlightEvent flightEvent)
    {
        string message;
        if (flightEvent.IsOnGround)
        {
            message = !string.IsNullOrEmpty(flightEvent.FlapsName)
                ? $"Flaps set to position {flightEvent.FlapsPosition} ({flightEvent.FlapsName})"
                : $"Flaps set to position {flightEvent.FlapsPosition}";
        }
        else
        {
            message = !string.IsNullOrEmpty(flightEvent.FlapsName)
                ? $"Flaps set to position {flightEvent.FlapsPosition} ({flightEvent.FlapsName})" +
                  $" at {Math.Round(flightEvent.GroundAltitude)} ft at {Math.Round(flightEvent.IndicatedAirspeed)} kts"
                : $"Flaps set to position {flightEvent.FlapsPosition} at {Math.Round(flightEvent.GroundAltitude)} ft" +
                  $" at {Math.Round(flightEvent.IndicatedAirspeed)} kts";
        }
        return SingleLog(message, EventLogTypes.Flaps, flightEvent.Timestamp);
    }

    private List<LogDto> ConvertEvent(TaxiOutFlightEvent flightEvent) =>
        SingleLog("Taxiing to runway", EventLogTypes.TaxiOut, flightEvent.Timestamp);

    private List<LogDto> ConvertEvent(TaxiInFlightEvent flightEvent) =>
        SingleLog("Taxiing to gate", EventLogTypes.TaxiIn, flightEvent.Timestamp);

    /// <summary>
    /// Fuel and total mass are both printed as whole kilograms; the mass is also cast to int before
    /// printing.
    /// </summary>
    private List<LogDto> ConvertEvent(TakeOffFlightEvent flightEvent) =>
        SingleLog($"Taking off, fuel: {Math.Round(flightEvent.FuelWeight)} kg, mass: {(int)Math.Round(flightEvent.TotalWeight)} kg",
            EventLogTypes.Takeoff, flightEvent.Timestamp);

    /// <summary>
    /// Pitch and max pitch keep one decimal and are formatted with the invariant culture, so the
    /// decimal mark is always a dot; e.g. 7.84 becomes "7.8". Roll is rounded to whole degrees and
    /// described as level, left or right through FormatRoll.
    /// </summary>
    private List<LogDto> ConvertEvent(LiftOffFlightEvent flightEvent)
    {
        string pitch = Math.Round(flightEvent.Pitch, 1).ToString(CultureInfo.InvariantCulture);
        string maxPitch = Math.Round(flightEvent.MaxPitch, 1).ToString(CultureInfo.InvariantCulture);
        string roll = FormatRoll((int)Math.Round(flightEvent.Roll), "degrees");
        string message = $"Lift-off, pitch: {pitch}, max pitch: {maxPitch}, roll: {roll}, " +
                         $"{Math.Round(flightEvent.IndicatedAirSpeed)} kts";
        return SingleLog(message, EventLogTypes.LiftOff, flightEvent.Timestamp);
    }

    /// <summary>
    /// Unlike lift-off, climb pitch is rounded to whole degrees. Roll goes through FormatRoll with
    /// the unit word "degrees".
    /// </summary>
    private List<LogDto> ConvertEvent(ClimbFlightEvent flightEvent)
    {
        string roll = FormatRoll((int)Math.Round(flightEvent.Roll), "degrees");
        string message = $"Climbing, pitch: {Math.Round(flightEvent.Pitch)}, roll: {roll}, " +
                         $"{Math.Round(flightEvent.IndicatedAirspeed)} kts";
        return SingleLog(message, EventLogTypes.Climb, flightEvent.Timestamp);
    }

    /// <summary>
    /// The message depends on lever direction and on whether the aircraft is on the ground.
    /// Altitude and airspeed are added only in the air.
    /// </summary>
    private List<LogDto> ConvertEvent(GearFlightEvent flightEvent)
    {
        string message;
        if (flightEvent.IsGearDown)
        {
            message = flightEvent.IsOnGround
                ? "Gear lever lowered"
                : $"Gear lever lowered at {Math.Round(flightEvent.GroundAltitude)} ft" +
                  $" at {Math.Round(flightEvent.IndicatedAirSpeed)} kts";
        }
        else
        {
            message = flightEvent.IsOnGround
                ? "Gear lever raised"
                : $"Gear lever raised at {Math.Round(flightEvent.GroundAltitude)} ft" +
                  $" at {Math.Round(flightEvent.IndicatedAirSpeed)} kts";
        }
        return SingleLog(message, EventLogTypes.Gear, flightEvent.Timestamp);
    }

    /// <summary>
    /// Altitude is rounded to the nearest 100 ft: 35049 / 100 = 350.49, which rounds to 350, giving
    /// 35000. Math.Round on a double sends midpoints to the even number, so 35050 gives 35000 and
    /// 35150 gives 35200.
    /// </summary>
    private List<LogDto> ConvertEvent(CruiseFlightEvent flightEvent)
    {
        return SingleLog($"Cruising at {Math.Round(flightEvent.IndicatedAltitude / 100) * 100} ft," +
                         $" pitch: {Math.Round(flightEvent.Pitch)}, {Math.Round(flightEvent.IndicatedAirspeed)} kts",
            EventLogTypes.Cruise, flightEvent.Timestamp);
    }

    /// <summary>
    /// Uses the same rounding to the nearest 100 ft as the cruise entry, with pitch and airspeed
    /// rounded to whole numbers.
    /// </summary>
    private List<LogDto> ConvertEvent(StepClimbFlightEvent flightEvent)
    {
        return SingleLog($"Stepped to {Math.Round(flightEvent.IndicatedAltitude / 100) * 100} ft, pitch: {Math.Round(flightEvent.Pitch)}," +
                         $" {Math.Round(flightEvent.IndicatedAirspeed)} kts", EventLogTypes.StepClimb, flightEvent.Timestamp);
    }

    private List<LogDto> ConvertEvent(DescentFlightEvent flightEvent) =>
        SingleLog("Descending", EventLogTypes.Descent, flightEvent.Timestamp);

    private List<LogDto> ConvertEvent(ApproachFlightEvent flightEvent) =>
        SingleLog("Approaching", EventLogTypes.Approach, flightEvent.Timestamp);

    private List<LogDto> ConvertEvent(FinalApproachFlightEvent flightEvent) =>
        SingleLog($"Final approach, {Math.Round(flightEvent.IndicatedAirspeed)} kts",
            EventLogTypes.FinalApproach, flightEvent.Timestamp);

    private List<LogDto> ConvertEvent(GoAroundFlightEvent flightEvent) =>
        SingleLog("Going around", EventLogTypes.GoAround, flightEvent.Timestamp);

    /// <summary>
    /// The list must hold at least one item. The headline is taken from the last item, and indexing
    /// with ^1 on an empty list throws. The output has 2 + N entries: the touchdown headline, a
    /// title line, then one report line per item in list order, all carrying the event's timestamp.
    /// </summary>
    private List<LogDto> ConvertEvent(TouchDownFlightEvent flightEvent)
    {
        List<LandingDataItem> landingData = flightEvent.LandingData;
        LandingDataItem lastItem = landingData[^1];
        List<LogDto> logs = new List<LogDto>();
        // Vertical acceleration keeps two decimals, e.g. 1.234 becomes 1.23g; the other figures
        // are rounded to whole numbers.
        logs.Add(CreateLog($"Touched down at {Math.Round(lastItem.VerticalSpeed)} fpm / {Math.Round(lastItem.VerticalAcceleration, 2)}g, " +
                           $"gear lever: {(lastItem.IsGearDown ? "down" : "up")}, pitch: {Math.Round(lastItem.Pitch)}, " +
                           $"roll: {FormatRoll((int)Math.Round(lastItem.Roll), "degrees")}, {Math.Round(lastItem.IndicatedAirSpeed)} kts",
            EventLogTypes.Touchdown, flightEvent.Timestamp));
        // The title lists the columns in the same order the report lines below print them.
        logs.Add(CreateLog("Landing report (altitude, indicated airspeed, vertical speed, pitch, roll, gear, frames per second)",
            EventLogTypes.LandingReportTitle, flightEvent.Timestamp));
        foreach (LandingDataItem dataItem in landingData)
        {
            // Report lines use "°" as the roll unit, so FormatRoll gives e.g. "2 ° left" here
            // instead of "2 degrees left".
            string message = $"{Math.Round(dataItem.GroundAltitude)} ft, {Math.Round(dataItem.IndicatedAirSpeed)} kts, {Math.Round(dataItem.VerticalSpeed)} fpm, {Math.Round(dataItem.Pitch)}°, {FormatRoll((int)Math.Round(dataItem.Roll), "°")}, {(dataItem.IsGearDown ? "down" : "up")}, {(int)Math.Round(dataItem.FramesPerSecond)} fps";
            logs.Add(CreateLog(message, EventLogTypes.LandingReportItem, flightEvent.Timestamp));
        }
        return logs;
    }

    /// <summary>
    /// Same layout as the touchdown headline, but built from the bounce event's own fields rather
    /// than from a landing data list.
    /// </summary>
    private List<LogDto> ConvertEvent(BounceFlightEvent flightEvent)
    {
        string message = $"Aircraft bounced, touched back down at {Math.Round(flightEvent.VerticalSpeed)} fpm / {Math.Round(flightEvent.VerticalAcceleration, 2)}g, " +
                         $"gear lever: {(flightEvent.IsGearDown ? "down" : "up")}, pitch: {Math.Round(flightEvent.Pitch)}, " +
                         $"roll: {FormatRoll((int)Math.Round(flightEvent.Roll), "degrees")}, {Math.Round(flightEvent.IndicatedAirspeed)} kts";
        return SingleLog(message, EventLogTypes.Bounce, flightEvent.Timestamp);
    }

    /// <summary>
    /// Produces one or two entries. A diversion entry is placed first only when DiversionDistance
    /// has a value; the landing entry always follows.
    /// </summary>
    private List<LogDto> ConvertEvent(LandingFlightEvent flightEvent)
    {
        List<LogDto> logs = new List<LogDto>();
        if (flightEvent.DiversionDistance is not null)
        {
            // A null or empty airport code is shown as "an unlisted airport" so the sentence still
            // reads correctly.
            string divertedAirport = string.IsNullOrEmpty(flightEvent.DiversionAirport)
                ? "an unlisted airport"
                : flightEvent.DiversionAirport;
            logs.Add(CreateLog($"Diverted {Math.Round(flightEvent.DiversionDistance.Value)} nm from planned arrival to {divertedAirport}",
                EventLogTypes.Diverted, flightEvent.Timestamp));
        }
        // Landing distance is printed as stored, while fuel and mass are rounded to whole
        // kilograms.
        logs.Add(CreateLog($"Landed in {flightEvent.LandingDistanceFeet} ft," +
                           $" fuel: {Math.Round(flightEvent.FuelWeight)} kg, mass: {(int)Math.Round(flightEvent.TotalWeight)} kg",
            EventLogTypes.Landed, flightEvent.Timestamp));
        return logs;
    }

    /// <summary>
    /// Produces two or three entries in fixed order: the stand entry when Stand is non-empty, then
    /// the arrival summary, then the closing entry that tells the user the flight can be ended.
    /// </summary>
    private List<LogDto> ConvertEvent(OnBlockFlightEvent flightEvent)
    {
        List<LogDto> logs = new List<LogDto>();
        if (!string.IsNullOrEmpty(flightEvent.Stand))
        {
            logs.Add(CreateLog($"Arrived at stand {flightEvent.Stand}", EventLogTypes.ParkingArrival, flightEvent.Timestamp));
        }
        // Any part-minute counts as a full minute, e.g. 1:42:10 is printed as 01:43. Hours and
        // minutes are zero-padded to two digits.
        TimeSpan roundedFlightDuration = RoundUpToMinute(flightEvent.FlightDuration);
        logs.Add(CreateLog($"Arrived, flight duration: {roundedFlightDuration.Hours:00}:{roundedFlightDuration.Minutes:00}," +
                           $" fuel: {Math.Round(flightEvent.FuelWeight)} kg", EventLogTypes.Arrived, flightEvent.Timestamp));
        logs.Add(CreateLog("The flight may now be ended", EventLogTypes.FlightEnded, flightEvent.Timestamp));
        return logs;
    }

    private List<LogDto> ConvertEvent(PauseFlightEvent flightEvent) =>
        SingleLog(flightEvent.IsPaused ? "Sim paused" : "Sim unpaused",
            flightEvent.IsPaused ? EventLogTypes.Pause : EventLogTypes.Unpause,
            flightEvent.Timestamp);

    /// <summary>
    /// A rate of exactly 1 gets its own message and type tag. Any other rate is printed with the
    /// general format under the invariant culture, e.g. 0.5 gives "0.5x" and 4 gives "4x".
    /// </summary>
    private List<LogDto> ConvertEvent(SimulationRateFlightEvent flightEvent)
    {
        string message = flightEvent.SimulationRate == 1
            ? "Simulation rate set to normal"
            : FormattableString.Invariant($"Simulation rate set to {flightEvent.SimulationRate:G}x");
        string messageType = flightEvent.SimulationRate == 1 ? EventLogTypes.SimRateNormal : EventLogTypes.SimRate;
        return SingleLog(message, messageType, flightEvent.Timestamp);
    }

    private List<LogDto> ConvertEvent(SlewModeFlightEvent flightEvent) =>
        SingleLog(flightEvent.IsSlewMode ? "Slew mode entered" : "Slew mode left",
            flightEvent.IsSlewMode ? EventLogTypes.SlewOn : EventLogTypes.SlewOff,
            flightEvent.Timestamp);

    private List<LogDto> ConvertEvent(CrashFlightEvent flightEvent) =>
        SingleLog("Aircraft has crashed", EventLogTypes.Crashed, flightEvent.Timestamp);

    private List<LogDto> ConvertEvent(FuelIncreaseFlightEvent flightEvent) =>
        SingleLog($"Fuel quantity increased from {Math.Round(flightEvent.FuelWeightFrom)}" +
                  $" to {Math.Round(flightEvent.FuelWeightTo)} kg", EventLogTypes.FuelIncreased, flightEvent.Timestamp);

    private List<LogDto> ConvertEvent(OverspeedFlightEvent flightEvent)
    {
        string message = flightEvent.IsOverspeed
            ? "Overspeed entered"
            : $"Overspeed left after a maximum airspeed of {Math.Round(flightEvent.MaxSpeed)} kts";
        string messageType = flightEvent.IsOverspeed ? EventLogTypes.OverspeedEntered : EventLogTypes.OverspeedLeft;
        return SingleLog(message, messageType, flightEvent.Timestamp);
    }

    private List<LogDto> ConvertEvent(StallFlightEvent flightEvent)
    {
        string message = flightEvent.IsStall
            ? "Stalling"
            : $"Stall recovered after a minimum speed of {Math.Round(flightEvent.MinSpeed)} kts";
        string messageType = flightEvent.IsStall ? EventLogTypes.StallEntered : EventLogTypes.StallLeft;
        return SingleLog(message, messageType, flightEvent.Timestamp);
    }

    private List<LogDto> ConvertEvent(RejectedTakeOffFlightEvent flightEvent) =>
        SingleLog("Rejected takeoff conditions met, returning to taxiing phase",
            EventLogTypes.RejectedTakeoff, flightEvent.Timestamp);

    /// <summary>
    /// When overspeed is left, MaxGroundSpeed must have a value; the null-forgiving operator only
    /// silences the compiler, and .Value on null throws. When overspeed is entered, only the
    /// current ground speed is printed.
    /// </summary>
    private List<LogDto> ConvertEvent(TaxiOverspeedFlightEvent flightEvent)
    {
        string message = !flightEvent.IsOverspeed
            ? $"Taxi overspeed left after a maximum speed of {Math.Round(flightEvent.MaxGroundSpeed!.Value)} kts"
            : $"Taxi overspeed entered at {Math.Round(flightEvent.GroundSpeed)} kts";
        string messageType = flightEvent.IsOverspeed ? EventLogTypes.TaxiOverspeedEntered : EventLogTypes.TaxiOverspeedLeft;
        return SingleLog(message, messageType, flightEvent.Timestamp);
    }

    private List<LogDto> ConvertEvent(SimulatorConnectionFlightEvent flightEvent) =>
        SingleLog(flightEvent.IsConnectionLost
                ? "Simulator connection lost"
                : "Simulator connection reestablished",
            flightEvent.IsConnectionLost ? EventLogTypes.ConnectionLost : EventLogTypes.ConnectionReestablished,
            flightEvent.Timestamp);

    /// <summary>
    /// Uses the connection type tags: resumed is tagged as reestablished and not-resumed as lost,
    /// so these entries share tags with the connection events.
    /// </summary>
    private List<LogDto> ConvertEvent(ResumeFlightEvent flightEvent) =>
        SingleLog(flightEvent.IsResumed
                ? "Flight tracking resumed"
                : "Flight tracking must be manually resumed after reconnect",
            flightEvent.IsResumed ? EventLogTypes.ConnectionReestablished : EventLogTypes.ConnectionLost,
            flightEvent.Timestamp);

    /// <summary>
    /// Reports all eight light switches in one entry, each as "on" or "off", under the literal type
    /// tag "lights" rather than an EventLogTypes constant.
    /// </summary>
    private List<LogDto> ConvertEvent(LightsFlightEvent flightEvent)
    {
        string message = $"Lights — taxi: {OnOff(flightEvent.LightsTaxi)}, landing: {OnOff(flightEvent.LightsLanding)}, " +
                         $"beacon: {OnOff(flightEvent.LightsBeacon)}, strobe: {OnOff(flightEvent.LightsStrobe)}, nav: {OnOff(flightEvent.LightsNav)}, " +
                         $"logo: {OnOff(flightEvent.LightsLogo)}, wing: {OnOff(flightEvent.LightsWing)}, runway_turnoff: {OnOff(flightEvent.LightsRunwayTurnoff)}";
        return SingleLog(message, "lights", flightEvent.Timestamp);
    }

    /// <summary>
    /// Before completion only the start message is produced. After completion the duration is
    /// rounded up to whole minutes, and a null duration is treated as zero, giving "00:00".
    /// </summary>
    private List<LogDto> ConvertEvent(BoardingFlightEvent flightEvent)
    {
        if (!flightEvent.IsBoardingComplete)
        {
            return SingleLog("Boarding started", "boarding", flightEvent.Timestamp);
        }

        TimeSpan roundedDuration = RoundUpToMinute(flightEvent.BoardingDuration ?? TimeSpan.Zero);
        return SingleLog($"Boarding complete, duration: {roundedDuration.Hours:00}:{roundedDuration.Minutes:00}",
            "boarding", flightEvent.Timestamp);
    }

    /// <summary>
    /// Mirrors the boarding conversion: the start message before completion, otherwise the
    /// rounded-up duration, with null treated as zero.
    /// </summary>
    private List<LogDto> ConvertEvent(DeboardingFlightEvent flightEvent)
    {
        if (!flightEvent.IsDeboardingComplete)
        {
            return SingleLog("Deboarding started", "deboarding", flightEvent.Timestamp);
        }

        TimeSpan roundedDuration = RoundUpToMinute(flightEvent.DeboardingDuration ?? TimeSpan.Zero);
        return SingleLog($"Deboarding complete, duration: {roundedDuration.Hours:00}:{roundedDuration.Minutes:00}",
            "deboarding", flightEvent.Timestamp);
    }

    /// <summary>
    /// Turns a light switch state into the words printed in the lights message.
    /// </summary>
    private static string OnOff(bool value) => value ? "on" : "off";

    /// <summary>
    /// Engage and disconnect messages both carry the rounded ground altitude and airspeed. The type
    /// tags are literal strings picked by the same flag as the message.
    /// </summary>
    private List<LogDto> ConvertEvent(AutopilotFlightEvent flightEvent)
    {
        string message = flightEvent.IsAutopilotOn
            ? $"Autopilot engaged at {Math.Round(flightEvent.GroundAltitude)} ft at {Math.Round(flightEvent.IndicatedAirSpeed)} kts"
            : $"Autopilot disconnected at {Math.Round(flightEvent.GroundAltitude)} ft at {Math.Round(flightEvent.IndicatedAirSpeed)} kts";
        return SingleLog(message, flightEvent.IsAutopilotOn ? "autopilot_on" : "autopilot_off", flightEvent.Timestamp);
    }

    private List<LogDto> ConvertEvent(AutothrottleFlightEvent flightEvent)
    {
        string message = flightEvent.IsAutothrottleOn
            ? $"Autothrottle engaged at {Math.Round(flightEvent.GroundAltitude)} ft at {Math.Round(flightEvent.IndicatedAirSpeed)} kts"
            : $"Autothrottle disconnected at {Math.Round(flightEvent.GroundAltitude)} ft at {Math.Round(flightEvent.IndicatedAirSpeed)} kts";
        return SingleLog(message, flightEvent.IsAutothrottleOn ? "autothrottle_on" : "autothrottle_off",
            flightEvent.Timestamp);
    }

    /// <summary>
    /// The type tag and message are both chosen by IsApuOn; no numbers are printed.
    /// </summary>
    private List<LogDto> ConvertEvent(ApuFlightEvent flightEvent) =>
        SingleLog(flightEvent.IsApuOn ? "APU started" : "APU shut down",
            flightEvent.IsApuOn ? "apu_on" : "apu_off",
            flightEvent.Timestamp);
    
    /// <summary>
    /// Takes roll already rounded to whole degrees. Zero reads as "level", a positive value as
    /// right and a negative one as left, with the sign dropped: -4 gives "4 degrees left". Callers
    /// round first, so a raw roll of 0.4 becomes 0 and reads "level".
    /// </summary>
    private static string FormatRoll(int roundedRoll, string degreeUnit)
    {
        if (roundedRoll == 0)
        {
            return "level";
        }
        string direction = roundedRoll > 0 ? "right" : "left";
        return $"{Math.Abs(roundedRoll)} {degreeUnit} {direction}";
    }

    /// <summary>
    /// Wraps one entry in a new list so single-entry overloads match the list return type of the
    /// dispatcher.
    /// </summary>
    private List<LogDto> SingleLog(string message, string type, DateTime timestamp) =>
        new List<LogDto> { CreateLog(message, type, timestamp) };

    /// <summary>
    /// Every entry keeps two forms of the same time: a 24-hour hours:minutes:seconds string for
    /// display, and the full DateTime for ordering or serialisation.
    /// </summary>
    private LogDto CreateLog(string message, string type, DateTime timestamp) =>
        new LogDto
        {
            Timestamp = timestamp.ToString("HH:mm:ss"),
            TimestampIso = timestamp,
            Type = type,
            Message = message
        };

    /// <summary>
    /// Rounds up to the next whole minute when any whole seconds are present; sub-second parts
    /// alone do not round up. E.g. 2:05:00.5 stays 2:05, while 1:59:30 becomes 2:00:30 and then
    /// 2:00.
    /// </summary>
    private static TimeSpan RoundUpToMinute(TimeSpan time)
    {
        if (time.Seconds > 0)
        {
            time = time.Add(TimeSpan.FromMinutes(1));
        }
        // Builds a new value from only the hours and minutes, dropping seconds and fractions,
        // which are the only parts callers print.
        return new TimeSpan(time.Hours, time.Minutes, 0);
    }
}
