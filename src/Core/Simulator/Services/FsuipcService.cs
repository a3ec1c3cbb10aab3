/*
 * Connects to a flight simulator through FSUIPC or XPUIPC and turns its raw offset values into
 * FlightData snapshots. Open connects, runs one Process to read the X-Plane flag and version
 * offsets, and fixes FlightSimulator and ConnectorVersion. Each ProcessData call then runs one
 * Process, converts the refreshed offsets into a new FlightData that GetData returns, and tracks
 * the loaded aircraft. Aircraft identity strings are compared between calls, resolved through the
 * converter, and adopted as the current aircraft only after several matching calls while the
 * simulator is not paused or in a menu. Adopting an aircraft sends its details to the sentry
 * service. SetFuelKg writes tank levels back through the same connection, so Open has to succeed
 * before ProcessData or SetFuelKg.
 */
namespace IxlaZa.Core.Simulator.Services;

using FSUIPC;
using Interfaces;
using Models;
using Models.Enums;
using Exceptions;
using Converters;
using IxlaZa.Core.Services;
using log4net;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using Logging;
using System.Linq;

/// <summary>
/// One instance keeps connection-derived state across calls: simulator kind, X-Plane flag, latest
/// snapshot, current aircraft and the aircraft-change countdown. Calls therefore depend on one
/// another: Open first, then repeated ProcessData, with GetData reading the last result.
/// </summary>
public class FsuipcService(ISentryService sentryService, IFsuipcSimConnectAircraftConverter fsuipcSimConnectAircraftTypeConverter) : IFsuipcService, ISimulatorInterface
{
    /// <summary>
    /// Used only by ReportAircraftData, to name the simulator and receive the key/value list for
    /// the adopted aircraft.
    /// </summary>
    private ISentryService sentryService = sentryService;
    /// <summary>
    /// Turns the raw name, livery, ATC strings and cleaned path into an AircraftInfo each time
    /// GetAircraft runs.
    /// </summary>
    private IFsuipcSimConnectAircraftConverter aircraftConverter = fsuipcSimConnectAircraftTypeConverter;

    /// <summary>
    /// Set once in Open from the version offsets. ProcessData, GetFuel, GetFlapPosition, CleanPath
    /// and ReportAircraftData all branch on it, so it must not change between Open and later calls.
    /// </summary>
    public FlightSimulator FlightSimulator { get; private set; }
    /// <summary>
    /// Starts empty and is replaced in Open by the XPUIPC version string or the FSUIPC version
    /// text. GetMinimumVersionIfOutdated and the Connection field of FlightData read it.
    /// </summary>
    public string ConnectorVersion { get; private set; } = string.Empty;

    private static readonly ILog Log = AppLogger.For<FsuipcService>();
    
    /// <summary>
    /// Each Offset is built as a field, so the FSUIPC library includes it in every Process call. A
    /// Value read anywhere in this class holds what the most recent Process brought back, never a
    /// live reading.
    /// </summary>
    private readonly Offset<long> latitudeOffset = new(0x0560);
    private readonly Offset<long> longitudeOffset = new(0x0568);
    private readonly Offset<int> verticalSpeedOffset = new(0x02C8);
    private readonly Offset<int> verticalSpeedTouchdownOffset = new(0x030C);
    private readonly Offset<short> verticalAccelerationOffset = new(0x11BA);
    private readonly Offset<int> airspeedOffset = new(0x02BC);
    private readonly Offset<int> groundSpeedOffset = new(0x02B4);
    private readonly Offset<short> onGroundOffset = new(0x0366);
    /// <summary>
    /// String offsets carry a byte length as their second argument. The text read is bounded by
    /// that length: 256 for the aircraft name and file, 128 for the livery, 24 for each ATC field.
    /// </summary>
    private readonly Offset<string> aircraftNameOffset = new(0x3D00, 256);
    private readonly Offset<string> aircraftLiveryOffset = new(0x2480, 128);
    private readonly Offset<string> atcAircraftTypeOffset = new(0x3160, 24);
    private readonly Offset<string> atcAircraftModelOffset = new(0x3500, 24);
    private readonly Offset<string> atcAircraftAirlineOffset = new(0x3148, 24);
    private readonly Offset<string> aircraftAirFileOffset = new(0x3C00, 256);
    private readonly Offset<int> groundAltitudeOffset = new(0x31E4);
    private readonly Offset<int> altimeterReadingOffset = new(0x3324);
    private readonly Offset<long> altitudeOffset = new(0x0570);
    private readonly Offset<short> unitsOffset = new(0x0C18);
    private readonly Offset<short> engineCountOffset = new(0x0AEC);
    private readonly Offset<short> throttle1Offset = new(0x088C);
    private readonly Offset<short> throttle2Offset = new(0x0924);
    private readonly Offset<short> throttle3Offset = new(0x09BC);
    private readonly Offset<short> throttle4Offset = new(0x0A54);
    /// <summary>
    /// The reversers are read as doubles and multiplied by 100 in GetReverseThrustPercent, so a raw
    /// 0.5 reports as 50%.
    /// </summary>
    private readonly Offset<double> reverser1Offset = new(0x207C);
    private readonly Offset<double> reverser2Offset = new(0x217C);
    private readonly Offset<double> reverser3Offset = new(0x227C);
    private readonly Offset<double> reverser4Offset = new(0x237C);
    private readonly Offset<int> spoilersOffset = new(0x0BD0);
    private readonly Offset<int> autopilotMasterOffset = new(0x07BC);
    private readonly Offset<int> autothrottleArmOffset = new(0x0810);
    private readonly Offset<float> apuPctRpmOffset = new(0x0B54);
    private readonly Offset<short> engine1Offset = new(0x0894);
    private readonly Offset<short> engine2Offset = new(0x092C);
    private readonly Offset<short> engine3Offset = new(0x09C4);
    private readonly Offset<short> engine4Offset = new(0x0A5C);
    /// <summary>
    /// Fuel flows take the place of the engine combustion flags on X-Plane in GetEnginesRunning. A
    /// flow above 0.01 counts the engine as running.
    /// </summary>
    private readonly Offset<double> fuelFlow1Offset = new(0x0918);
    private readonly Offset<double> fuelFlow2Offset = new(0x09B0);
    private readonly Offset<double> fuelFlow3Offset = new(0x0A48);
    private readonly Offset<double> fuelFlow4Offset = new(0x0AE0);

    private readonly Offset<int> fuelOffset = new(0x126C);
    private readonly Offset<double> massOffset = new(0x30C0);

    private readonly Offset<int> pitchOffset = new(0x0578);
    private readonly Offset<int> rollOffset = new(0x057C);

    private readonly Offset<int> gearOffset = new(0x0BE8);
    private readonly Offset<int> flapsOffset = new(0x0BDC);
    /// <summary>
    /// Read directly as the flap index on simulators other than 2004 and X-Plane. Those two derive
    /// the index from flapsOffset and the detent count in GetFlapPosition.
    /// </summary>
    private readonly Offset<byte> flapSettingOffset = new(0x0BFC);
    /// <summary>
    /// Supplies the handle step between flap detents that GetFlapPositionsFromSim divides into
    /// 16383.
    /// </summary>
    private readonly Offset<short> flapDetentIncrementOffset = new(0x3BFA);
    private readonly Offset<int> headingTrueOffset = new(0x0580);
    private readonly Offset<short> magVarOffset = new(0x02A0);

    // Simulator state
    private readonly Offset<byte> menuFlagOffset = new(0x3365);
    /// <summary>
    /// Pause and menu flags set FlightData fields and also gate the aircraft-change handling in
    /// ProcessData.
    /// </summary>
    private readonly Offset<short> pauseOffset = new(0x0264);
    private readonly Offset<short> slewOffset = new(0x05DC);
    private readonly Offset<ushort> simRateOffset = new(0x0C1A);
    private readonly Offset<short> crashOffset = new(0x0840);
    private readonly Offset<short> fsVersionOffset = new(0x3308);
    private readonly Offset<byte> fsSpecificVersionOffset = new(0x3124);
    /// <summary>
    /// Open reads this flag after its first Process. A value of 1 marks XPUIPC and switches several
    /// readings to X-Plane paths.
    /// </summary>
    private readonly Offset<byte> xplaneFlagOffset = new(0x6FFF);
    private readonly Offset<string> xpuipcVersionOffset = new(0x6F03, 8);
    private readonly Offset<ushort> ambientWindSpeedOffset = new(0x0E90);
    private readonly Offset<ushort> ambientWindDirectionOffset = new(0x0E92);

    /// <summary>
    /// A raw tank level equal to this value is a full tank, so 4194304 reads as half full.
    /// </summary>
    const double TankLevelFullScale = 8388608.0;   // 2^23, fuel level full scale

    /// <summary>
    /// GetFuel uses it when reading tank levels and SetFuelKg uses it when writing them, so a value
    /// written back reads again as the same weight.
    /// </summary>
    const double KgPerUsGallon = 3.04;             // 1 AV gal of jet fuel ≈ 3.04 kg
    
    // Tanks
    readonly Offset<int> tankLevelCenterOffset = new(0x0B74);
    readonly Offset<int> tankCapacityCenterOffset = new(0x0B78);
    readonly Offset<int> tankLevelLeftMainOffset = new(0x0B7C);
    readonly Offset<int> tankCapacityLeftMainOffset = new(0x0B80);
    readonly Offset<int> tankLevelLeftAuxOffset = new(0x0B84);
    readonly Offset<int> tankCapacityLeftAuxOffset = new(0x0B88);
    readonly Offset<int> tankLevelLeftTipOffset = new(0x0B8C);
    readonly Offset<int> tankCapacityLeftTipOffset = new(0x0B90);
    readonly Offset<int> tankLevelRightMainOffset = new(0x0B94);
    readonly Offset<int> tankCapacityRightMainOffset = new(0x0B98);
    readonly Offset<int> tankLevelRightAuxOffset = new(0x0B9C);
    readonly Offset<int> tankCapacityRightAuxOffset = new(0x0BA0);
    readonly Offset<int> tankLevelRightTipOffset = new(0x0BA4);
    readonly Offset<int> tankCapacityRightTipOffset = new(0x0BA8);
    readonly Offset<int> tankLevelCenter2Offset = new(0x1244);
    readonly Offset<int> tankCapacityCenter2Offset = new(0x1248);
    readonly Offset<int> tankLevelCenter3Offset = new(0x124C);
    readonly Offset<int> tankCapacityCenter3Offset = new(0x1250);
    readonly Offset<int> tankLevelExternal1Offset = new(0x1254);
    readonly Offset<int> tankCapacityExternal1Offset = new(0x1258);
    readonly Offset<int> tankLevelExternal2Offset = new(0x125C);
    readonly Offset<int> tankCapacityExternal2Offset = new(0x1260);
    /// <summary>
    /// Built lazily by the FuelTanks property and then reused, so SetFuelKg and GetFuel walk the
    /// same Offset instances in the same order.
    /// </summary>
    private (Offset<int> levelOffset, Offset<int> capacityOffset)[]? fuelTanks;

    /// <summary>
    /// Frame rate raw value; ProcessData divides 32768 by it.
    /// </summary>
    readonly Offset<short> frameRateOffset = new(0x0274);
    /// <summary>
    /// Bit field of lights. ProcessData tests single bits such as 0x001 and 0x100 for each light.
    /// </summary>
    readonly Offset<short> aircraftLightsOffset = new(0x0D0C);
    readonly Offset<short> doorStateOffset = new(0x3BBA);

    /// <summary>
    /// Null until the first ProcessData completes. Until then GetData throws.
    /// </summary>
    private FlightData? flightData;
    /// <summary>
    /// Fixed in Open and used to pick X-Plane paths for engines, throttles, reversers, flaps and
    /// the minimum-version check.
    /// </summary>
    private bool isXPlane;

    /// <summary>
    /// The adopted aircraft, set only at the end of the countdown in ChecksAfterAircraftChange.
    /// Each FlightData snapshot carries it.
    /// </summary>
    private AircraftInfo? currentAircraft;
    /// <summary>
    /// Countdown of further calls before a new aircraft is adopted. Null means no change is being
    /// waited on.
    /// </summary>
    private int? iterationsToAircraftChange;
    /// <summary>
    /// The candidate aircraft being counted down. When a different candidate appears, it replaces
    /// this one and the countdown restarts.
    /// </summary>
    private AircraftInfo? tempAircraftDuringChange;
    /// <summary>
    /// Stays true from the first changed identity string until an aircraft is adopted. This keeps
    /// GetAircraft running on later calls even if the strings stop changing.
    /// </summary>
    private bool hasUnprocessedAircraftDataChange;

    /// <summary>
    /// Identity strings from the previous ProcessAircraftData call, kept to detect changes and
    /// passed to the converter.
    /// </summary>
    private string? aircraftName;
    private string? aircraftPath;
    private string? aircraftLivery;
    private string? aircraftModel;
    private string? aircraftType;
    private string? aircraftAirline;

    /// <summary>
    /// Connects if not already connected, then reads the identification offsets once. Every failure
    /// closes the connection before rethrowing, so a failed Open leaves it closed and a later Open
    /// can retry from scratch.
    /// </summary>
    public void Open()
    {
        // A second Open on a live connection keeps the existing connection, simulator and version
        // unchanged.
        if (FSUIPCConnection.IsOpen)
        {
            return;
        }

        try
        {
            FSUIPCConnection.Open();
        }
        catch (FSUIPCException ex)
        {
            CloseQuietly();
            // Library errors become the app's simulator exceptions through Translate, after the
            // half-open connection is closed.
            throw Translate(ex);
        }

        // Open can return without throwing and still not be connected. This check turns that case
        // into the same not-connected exception as a missing FSUIPC.
        if (!FSUIPCConnection.IsOpen)
        {
            throw new SimulatorNotConnectedException("Cannot find FSUIPC or WideFS running on this machine.");
        }

        try
        {
            // One Process is needed here because the X-Plane flag, version offsets and XPUIPC
            // version string have no values until FSUIPC has filled them.
            FSUIPCConnection.Process();

            isXPlane = xplaneFlagOffset.Value == 1;
            FlightSimulator = GetSimulator();
            // On X-Plane the connector version is the raw XPUIPC string; otherwise it is the
            // FSUIPC library's version text.
            ConnectorVersion = isXPlane ? xpuipcVersionOffset.Value : FSUIPCConnection.FSUIPCVersion.ToString();
        }
        catch (FSUIPCException ex)
        {
            CloseQuietly();
            throw Translate(ex);
        }
        catch
        {
            CloseQuietly();
            throw;
        }
    }

    /// <summary>
    /// Closes after a failed Open without letting a second error hide the first. Any exception from
    /// Close is logged at debug level and dropped.
    /// </summary>
    private static void CloseQuietly()
    {
        try
        {
            FSUIPCConnection.Close();
        }
        catch (Exception ex)
        {
            Log.Debug($"Error closing FSUIPC after a failed connect: {ex.Message}");
        }
    }

    /// <summary>
    /// Maps the FSUIPC error code to the app's exception kinds: missing or closed connections
    /// become not-connected, plus not-ready and timeout types. Any other code becomes a plain
    /// SimulatorException with the library's message, and the original exception is kept as the
    /// inner one.
    /// </summary>
    private static SimulatorException Translate(FSUIPCException ex)
    {
        return ex.FSUIPCErrorCode switch
        {
            FSUIPCError.FSUIPC_ERR_NOFS => new SimulatorNotConnectedException("Cannot find FSUIPC or WideFS running on this machine.", ex),
            FSUIPCError.FSUIPC_ERR_RUNNING => new SimulatorNotConnectedException("FSUIPC is not running.", ex),
            FSUIPCError.FSUIPC_ERR_NOTREADY => new SimulatorNotReadyException("FSUIPC not ready.", ex),
            FSUIPCError.FSUIPC_ERR_TIMEOUT => new SimulatorTimeoutException("FSUIPC Timeout", ex),
            FSUIPCError.FSUIPC_ERR_NOTOPEN => new SimulatorNotConnectedException("The connection to FSUIPC is not open.", ex),
            _ => new SimulatorException(ex.Message, ex),
        };
    }

    /// <summary>
    /// Unlike CloseQuietly, a failure here reaches the caller, wrapped as a SimulatorException.
    /// </summary>
    public void Close()
    {
        try
        {
            FSUIPCConnection.Close();
        }
        catch (FSUIPCException e)
        {
            throw new SimulatorException(e.Message, e);
        }
    }

    /// <summary>
    /// Returns the lowest connector version to ask the user for, or null when no upgrade applies.
    /// </summary>
    public string? GetMinimumVersionIfOutdated()
    {
        if (isXPlane)
        {
            // X-Plane is handled apart from FSUIPC, so the method answers with "UDP" instead of a
            // version number.
            return "UDP";
        }

        if (this.ConnectorVersion is null)
        {
            return null;
        }

        // 7.x versions are compared numerically. "7.501" parses to 7.501, which is below 7.502, so
        // "7.5.2" is returned. A string that does not parse as a single decimal, such as one with
        // two dots, skips this branch and ends at null.
        if (this.ConnectorVersion.StartsWith("7.")
            && decimal.TryParse(this.ConnectorVersion, CultureInfo.InvariantCulture, out decimal version)
            && version < 7.502m)
        {
            return "7.5.2";
        }

        // 4.x and 3.x are compared as exact strings. Any 4.x text other than "4.977", and any 3.x
        // text other than "3.999z", asks for that version.
        if (this.ConnectorVersion.StartsWith("4.")
            && this.ConnectorVersion != "4.977")
        {
            return "4.977";
        }

        if (this.ConnectorVersion.StartsWith("3.")
            && this.ConnectorVersion != "3.999z")
        {
            return "3.999z";
        }

        return null;
    }

    /// <summary>
    /// Returns the snapshot built by the last successful ProcessData, so repeated calls without
    /// ProcessData return the same object.
    /// </summary>
    public FlightData GetData()
    {
        return this.flightData ?? throw new SimulatorException("Flight data not available");
    }

    /// <summary>
    /// Spreads a requested fuel weight over every tank that reports capacity, all at one fill
    /// fraction. Capacities come from the last Process, so ProcessData has to have run since Open.
    /// FSUIPC failures are logged as warnings, not thrown.
    /// </summary>
    public void SetFuelKg(int fuelKg)
    {
        try
        {
            // Tanks with zero capacity are left out, so they are neither counted in the total nor
            // written.
            List<(Offset<int> levelOffset, Offset<int> capacityOffset)> tanks = FuelTanks
                .Where(tank => tank.capacityOffset.Value > 0)
                .ToList();
            // Capacities are summed and turned into kilograms with the same factor GetFuel uses.
            // Two tanks of 1000 give 2000 × 3.04 = 6080 kg.
            double capacityKg = tanks.Sum(tank => tank.capacityOffset.Value) * KgPerUsGallon;
            if (capacityKg <= 0)
            {
                Log.Warn("Cannot restore fuel: the aircraft has not reported any fuel tank capacity.");
                return;
            }

            // Continuing the example, 3040 kg gives 3040 / 6080 = 0.5, and 0.5 × 8388608 rounds to
            // 4194304 written to each tank. A request above capacity clamps to full tanks, and a
            // negative one clamps to empty.
            double fillLevel = Math.Clamp(fuelKg / capacityKg, 0.0, 1.0);
            int fillScaled = (int)Math.Round(fillLevel * TankLevelFullScale);

            // Write every tank at the same fill level: a level-independent way of
            // setting the total, without working out which tanks to load first.
            foreach ((Offset<int> levelOffset, Offset<int> _) in tanks)
            {
                levelOffset.Value = fillScaled;
            }

            // Assigning Value only queues the new levels; this Process sends them to the
            // simulator.
            FSUIPCConnection.Process();
            Log.Info($"Restored fuel: requested {fuelKg} kg across {tanks.Count} tank(s), "
                + $"{fillLevel:P1} of {capacityKg:0} kg capacity.");
        }
        catch (FSUIPCException e)
        {
            Log.Warn("Failed to write fuel to FSUIPC.", e);
        }
    }

    /// <summary>
    /// One polling step: refreshes all offsets, updates the aircraft tracking, and replaces the
    /// stored snapshot. Any FSUIPC failure is translated and thrown, and the previous snapshot is
    /// then kept.
    /// </summary>
    public void ProcessData()
    {
        try
        {
            // "Iterate" read and write call in FSUIPC
            FSUIPCConnection.Process();

            AircraftInfo? processedAircraftChange = null;

            // Compares this call's identity strings with the stored ones. The converter is called
            // only when something changed or no aircraft has been adopted yet.
            if (this.ProcessAircraftData(this.FlightSimulator))
            {
                processedAircraftChange = this.GetAircraft(this.FlightSimulator);
            }

            // Flap detent count comes from the simulator's detent increment, then from the current
            // aircraft's addon. When neither is known, 9 positions are assumed for the flap index
            // on 2004 and X-Plane.
            int flapPositions = this.GetFlapPositions() ?? 9;

            // Headings use a 32-bit full circle and magnetic variation a 16-bit one. With true 10°
            // and variation −5°, the magnetic heading is 15°, and ToClosedDegrees then folds both
            // into (0, 360].
            double headingTrue = this.headingTrueOffset.Value * 360.0 / 4294967296.0;
            double magVar = this.magVarOffset.Value * 360.0 / 65536;
            double headingMag = headingTrue - magVar;

            FlightData flightData = new()
            {
                FlightSimulator = this.FlightSimulator,
                Connection = $"{(this.isXPlane ? "XPUIPC" : "FSUIPC")} {this.ConnectorVersion}",
                Latitude = this.latitudeOffset.Value * 90.0 / (10001750.0 * 65536.0 * 65536.0),
                Longitude = this.longitudeOffset.Value * 360.0 / (65536.0 * 65536.0 * 65536.0 * 65536.0),
                HeadingTrue = ToClosedDegrees(headingTrue),
                HeadingMagnetic = ToClosedDegrees(headingMag),
                Pitch = this.pitchOffset.Value * -360.0 / 4294967296.0,
                Roll = this.rollOffset.Value * -360.0 / 4294967296.0,
                Altitude = this.GetAltitude(),
                AltitudeAboveGround = this.groundAltitudeOffset.Value * 3.2808399 / 65536, // FEET
                AltitudeIndicated = this.unitsOffset.Value == 2
                    ? this.altimeterReadingOffset.Value * 3.2808399 // Metres to feet
                    : this.altimeterReadingOffset.Value, // Already in feet
                IndicatedAirspeed = this.airspeedOffset.Value / 128.0,
                GroundSpeed = this.groundSpeedOffset.Value / 65536.0 * 1.94384449, // Metres/Second TO Knots
                VerticalSpeed = this.verticalSpeedOffset.Value * 60 * 3.2808399 / 256.0, // Metres/Second TO FT/Min
                VerticalSpeedTouchdown = this.verticalSpeedTouchdownOffset.Value * 60 * 3.2808399 / 256.0, //Metres/Second TO FT/Min
                VerticalAcceleration = this.verticalAccelerationOffset.Value / 625.0,
                EngineCount = this.engineCountOffset.Value,
                EngineRunning = this.GetEnginesRunning(this.engineCountOffset.Value),
                ThrottleLeverPositionPercent = this.GetThrottleLeverPositionPercent(this.engineCountOffset.Value),
                ReverseThrustPercent = this.GetReverseThrustPercent(this.engineCountOffset.Value),
                SpeedbrakeDeployedPercent = this.GetSpeedbrakePercent(),
                AutopilotEngaged = this.autopilotMasterOffset.Value != 0,
                AutothrottleEngaged = this.autothrottleArmOffset.Value != 0,
                ApuRunning = this.apuPctRpmOffset.Value > 0f,
                FuelWeight = this.GetFuel(),
                TotalWeight = this.massOffset.Value * 0.45359237,
                Flaps = this.GetFlapPosition(flapPositions),
                IsGearDown = this.gearOffset.Value != 0,
                IsOnGround = this.onGroundOffset.Value != 0,
                IsSlewMode = this.slewOffset.Value != 0,
                HasCrashed = this.crashOffset.Value != 0,
                IsPaused = this.pauseOffset.Value != 0,
                IsInMenu = this.menuFlagOffset.Value != 0,
                SimRate = this.simRateOffset.Value / 256.0,
                FramesPerSecond = 32768d / this.frameRateOffset.Value,
                LightsTaxi = (this.aircraftLightsOffset.Value & 0x008) != 0,
                LightsLanding = (this.aircraftLightsOffset.Value & 0x004) != 0,
                LightsBeacon = (this.aircraftLightsOffset.Value & 0x002) != 0,
                LightsStrobe = (this.aircraftLightsOffset.Value & 0x010) != 0,
                LightsNav = (this.aircraftLightsOffset.Value & 0x001) != 0,
                LightsLogo = (this.aircraftLightsOffset.Value & 0x100) != 0,
                LightsWing = (this.aircraftLightsOffset.Value & 0x080) != 0,
                LightsRunwayTurnoff = (this.aircraftLightsOffset.Value & 0x040) != 0,
                IsAnyDoorOpen = this.doorStateOffset.Value != 0,
                WindDirection = this.ambientWindDirectionOffset.Value * 360 / 65536.0,
                WindSpeed = this.ambientWindSpeedOffset.Value,
            };

            // Only process aircraft change logic if simulation is running (not paused, not in menu)
            if (this.menuFlagOffset.Value == 0 && this.pauseOffset.Value == 0)
            {
                // Only the converter result from this same call is used. While paused or in a menu
                // the countdown does not advance, and hasUnprocessedAircraftDataChange stays set,
                // so the change is picked up once the simulation runs again.
                if (processedAircraftChange != null)
                {
                    this.ChecksAfterAircraftChange(processedAircraftChange);
                }
            }

            // The snapshot always carries the adopted aircraft, not a candidate still counting
            // down.
            flightData.Aircraft = this.currentAircraft;
            this.flightData = flightData;

        }
        catch (FSUIPCException e)
        {
            throw Translate(e);
        }
    }

    /// <summary>
    /// The 64-bit value holds whole metres in the signed high half and the fraction in the unsigned
    /// low half. High 100 and low 2147483648 give about 100.5 m, or 329.7 ft.
    /// </summary>
    private double GetAltitude()
    {
        long rawAltitude = this.altitudeOffset.Value;
        int high = (int)(rawAltitude >> 32);
        uint low = (uint)(rawAltitude & 0xFFFFFFFF);
        return (high + low / 4294967295.0) * 3.2808399;
    }

    /// <summary>
    /// Any nonzero X-Plane flag takes the X-Plane path. Otherwise the FS version selects the
    /// simulator family, and within families 8, 10, 11 and 12 the specific version byte selects the
    /// release or major version.
    /// </summary>
    private FlightSimulator GetSimulator()
    {
        if (this.xplaneFlagOffset.Value == 0)
        {
            return this.fsVersionOffset.Value switch
            {
                7 => FlightSimulator.MicrosoftFlightSimulator2004,
                8 when this.fsSpecificVersionOffset.Value == 1 => FlightSimulator.MicrosoftFlightSimulatorXRtm,
                8 when this.fsSpecificVersionOffset.Value == 2 => FlightSimulator.MicrosoftFlightSimulatorXSp1,
                8 when this.fsSpecificVersionOffset.Value == 3 => FlightSimulator.MicrosoftFlightSimulatorXSp2,
                8 when this.fsSpecificVersionOffset.Value == 4 => FlightSimulator.MicrosoftFlightSimulatorXAccelerationPack,
                8 when this.fsSpecificVersionOffset.Value >= 101 => FlightSimulator.MicrosoftFlightSimulatorXSteamEdition,
                10 when this.fsSpecificVersionOffset.Value >= 10 && this.fsSpecificVersionOffset.Value < 20 => FlightSimulator.Prepar3Dv1,
                10 when this.fsSpecificVersionOffset.Value >= 20 && this.fsSpecificVersionOffset.Value < 30 => FlightSimulator.Prepar3Dv2,
                10 when this.fsSpecificVersionOffset.Value >= 30 && this.fsSpecificVersionOffset.Value < 40 => FlightSimulator.Prepar3Dv3,
                10 when this.fsSpecificVersionOffset.Value >= 40 && this.fsSpecificVersionOffset.Value < 50 => FlightSimulator.Prepar3Dv4,
                10 when this.fsSpecificVersionOffset.Value >= 50 && this.fsSpecificVersionOffset.Value < 60 => FlightSimulator.Prepar3Dv5,
                10 when this.fsSpecificVersionOffset.Value >= 60 && this.fsSpecificVersionOffset.Value < 70 => FlightSimulator.Prepar3Dv6,
                11 when this.fsSpecificVersionOffset.Value == 1 => FlightSimulator.MicrosoftFlightSimulatorXRtm,
                11 when this.fsSpecificVersionOffset.Value == 2 => FlightSimulator.MicrosoftFlightSimulatorXSp1,
                11 when this.fsSpecificVersionOffset.Value == 3 => FlightSimulator.MicrosoftFlightSimulatorXSp2,
                11 when this.fsSpecificVersionOffset.Value == 4 => FlightSimulator.MicrosoftFlightSimulatorXAccelerationPack,
                11 when this.fsSpecificVersionOffset.Value >= 101 => FlightSimulator.MicrosoftFlightSimulatorXSteamEdition,
                12 when this.fsSpecificVersionOffset.Value >= 10 && this.fsSpecificVersionOffset.Value < 20 => FlightSimulator.Prepar3Dv1,
                12 when this.fsSpecificVersionOffset.Value >= 20 && this.fsSpecificVersionOffset.Value < 30 => FlightSimulator.Prepar3Dv2,
                12 when this.fsSpecificVersionOffset.Value >= 30 && this.fsSpecificVersionOffset.Value < 40 => FlightSimulator.Prepar3Dv3,
                12 when this.fsSpecificVersionOffset.Value >= 40 && this.fsSpecificVersionOffset.Value < 50 => FlightSimulator.Prepar3Dv4,
                12 when this.fsSpecificVersionOffset.Value >= 50 && this.fsSpecificVersionOffset.Value < 60 => FlightSimulator.Prepar3Dv5,
                12 when this.fsSpecificVersionOffset.Value >= 60 && this.fsSpecificVersionOffset.Value < 70 => FlightSimulator.Prepar3Dv6,
                13 => FlightSimulator.MicrosoftFlightSimulator2020,
                14 => FlightSimulator.MicrosoftFlightSimulator2024,
                _ => FlightSimulator.Unknown,
            };
        }

        // X-Plane's major version is read from a running process; when none is recognised, X-Plane
        // 12 is assumed.
        FlightSimulator? xPlaneSimulator = GetXPlaneVersionFromProcess();
        return xPlaneSimulator ?? FlightSimulator.XPlane12;
    }

    /// <summary>
    /// Returns the first process named "X-Plane" whose product name is "X-Plane" and whose major
    /// version is 10, 11 or 12. Null means no such process was found.
    /// </summary>
    private static FlightSimulator? GetXPlaneVersionFromProcess()
    {
        foreach (Process process in Process.GetProcessesByName("X-Plane"))
        {
            if (process.MainModule?.FileVersionInfo.ProductName == "X-Plane")
            {
                if (process.MainModule?.FileVersionInfo.ProductMajorPart == 12)
                {
                    return FlightSimulator.XPlane12;
                }
                else if (process.MainModule?.FileVersionInfo.ProductMajorPart == 11)
                {
                    return FlightSimulator.XPlane11;
                }
                else if (process.MainModule?.FileVersionInfo.ProductMajorPart == 10)
                {
                    return FlightSimulator.XPlane10;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// The array is as long as the raw engine count, but only the first four entries can be set.
    /// Any further engines stay false.
    /// </summary>
    private bool[] GetEnginesRunning(int engineCount)
    {
        bool[] engines = new bool[engineCount];

        if (engineCount >= 1)
        {
            engines[0] = this.isXPlane ? this.fuelFlow1Offset.Value > 0.01 : this.engine1Offset.Value > 0.01;
        }

        if (engineCount >= 2)
        {
            engines[1] = this.isXPlane ? this.fuelFlow2Offset.Value > 0.01 : this.engine2Offset.Value > 0.01;
        }

        if (engineCount >= 3)
        {
            engines[2] = this.isXPlane ? this.fuelFlow3Offset.Value > 0.01 : this.engine3Offset.Value > 0.01;
        }

        if (engineCount >= 4)
        {
            engines[3] = this.isXPlane ? this.fuelFlow4Offset.Value > 0.01 : this.engine4Offset.Value > 0.01;
        }

        return engines;
    }

    /// <summary>
    /// Returns the highest lever position among up to four engines, so one advanced lever sets the
    /// value for the whole aircraft.
    /// </summary>
    private double GetThrottleLeverPositionPercent(int engineCount)
    {
        // XPUIPC does not provide throttle lever position
        if (this.isXPlane)
        {
            return 0;
        }

        double maxPercent = 0;

        if (engineCount >= 1)
        {
            maxPercent = Math.Max(maxPercent, ToThrottlePercent(this.throttle1Offset.Value));
        }

        if (engineCount >= 2)
        {
            maxPercent = Math.Max(maxPercent, ToThrottlePercent(this.throttle2Offset.Value));
        }

        if (engineCount >= 3)
        {
            maxPercent = Math.Max(maxPercent, ToThrottlePercent(this.throttle3Offset.Value));
        }

        if (engineCount >= 4)
        {
            maxPercent = Math.Max(maxPercent, ToThrottlePercent(this.throttle4Offset.Value));
        }

        return maxPercent;
    }

    /// <summary>
    /// The highest reverser value among up to four engines, multiplied by 100 and clamped to 0–100.
    /// </summary>
    private double GetReverseThrustPercent(int engineCount)
    {
        // XPUIPC does not provide reverser position
        if (this.isXPlane)
        {
            return 0;
        }

        double maxPercent = 0;

        if (engineCount >= 1)
        {
            maxPercent = Math.Max(maxPercent, this.reverser1Offset.Value * 100.0);
        }

        if (engineCount >= 2)
        {
            maxPercent = Math.Max(maxPercent, this.reverser2Offset.Value * 100.0);
        }

        if (engineCount >= 3)
        {
            maxPercent = Math.Max(maxPercent, this.reverser3Offset.Value * 100.0);
        }

        if (engineCount >= 4)
        {
            maxPercent = Math.Max(maxPercent, this.reverser4Offset.Value * 100.0);
        }

        return Math.Clamp(maxPercent, 0, 100);
    }

    /// <summary>
    /// 16384 maps to 100%. Larger raw values are allowed up to 150%, and negative values clamp to
    /// 0.
    /// </summary>
    private static double ToThrottlePercent(short rawValue)
    {
        return Math.Clamp(rawValue / 16384.0 * 100.0, 0, 150);
    }

    /// <summary>
    /// The raw range 4800–16383 maps onto 0–100%: 4800 gives 0, 16383 gives (16383 − 4800) / 11583
    /// × 100 = 100, and anything outside is clamped.
    /// </summary>
    private double GetSpeedbrakePercent()
    {
        return Math.Clamp((this.spoilersOffset.Value - 4800) / 11583.0 * 100, 0, 100);
    }

    /// <summary>
    /// Reads the identity strings that apply to this simulator and raises the sticky change flag
    /// when any differs from the previous call. Fields not read on a simulator stay null, so they
    /// never count as a change there.
    /// </summary>
    private bool ProcessAircraftData(FlightSimulator simulator)
    {
        string? aircraftLivery = null;
        if (simulator == FlightSimulator.MicrosoftFlightSimulator2024)
        {
            aircraftLivery = this.aircraftLiveryOffset.Value;
        }

        string? atcModel = null;
        string? atcType = null;
        string? atcAirline = null;
        if (simulator != FlightSimulator.XPlane10 && simulator != FlightSimulator.XPlane11 && simulator != FlightSimulator.XPlane12)
        {
            atcType = this.atcAircraftTypeOffset.Value;
            atcModel = this.atcAircraftModelOffset.Value;
            atcAirline = this.atcAircraftAirlineOffset.Value;
        }

        string? aircraftName = this.aircraftNameOffset.Value;
        string? aircraftAirFile = this.aircraftAirFileOffset.Value;

        // |= keeps the flag set on later calls where nothing new changed; only
        // ChecksAfterAircraftChange clears it, when an aircraft is adopted.
        this.hasUnprocessedAircraftDataChange |=
            aircraftName != this.aircraftName
            || aircraftAirFile != this.aircraftPath
            || aircraftLivery != this.aircraftLivery
            || atcType != this.aircraftType
            || atcModel != this.aircraftModel
            || atcAirline != this.aircraftAirline;
        this.aircraftName = aircraftName;
        this.aircraftPath = aircraftAirFile;
        this.aircraftLivery = aircraftLivery;
        this.aircraftType = atcType;
        this.aircraftModel = atcModel;
        this.aircraftAirline = atcAirline;

        // True also when no aircraft has been adopted yet, so the converter is retried on every
        // call until the first adoption.
        return this.hasUnprocessedAircraftDataChange || this.currentAircraft == null;
    }

    /// <summary>
    /// Returns null when name, ATC type, ATC model and path are all empty, so a blank load never
    /// starts the change countdown. Livery and airline alone do not count as an aircraft.
    /// </summary>
    private AircraftInfo? GetAircraft(FlightSimulator simulator)
    {
        if (string.IsNullOrEmpty(this.aircraftName)
            && string.IsNullOrEmpty(this.aircraftType)
            && string.IsNullOrEmpty(this.aircraftModel)
            && string.IsNullOrEmpty(this.aircraftPath))
        {
            return null;
        }

        return this.aircraftConverter.GetAircraft(
            simulator,
            this.aircraftName,
            this.aircraftLivery,
            this.aircraftType,
            this.aircraftModel,
            this.aircraftAirline,
            CleanPath(simulator, this.aircraftPath));
    }

    /// <summary>
    /// Shortens the aircraft file path to the part starting at a simulator-specific folder marker.
    /// Null is returned when the marker is not found, and unrecognised simulators get the path
    /// unchanged.
    /// </summary>
    private static string? CleanPath(FlightSimulator simulator, string? path)
    {
        if (path == null)
        {
            return null;
        }

        switch (simulator)
        {
            case FlightSimulator.MicrosoftFlightSimulatorXRtm:
            case FlightSimulator.MicrosoftFlightSimulatorXSp1:
            case FlightSimulator.MicrosoftFlightSimulatorXSp2:
            case FlightSimulator.MicrosoftFlightSimulatorXAccelerationPack:
            case FlightSimulator.MicrosoftFlightSimulatorXSteamEdition:
                // The search runs on a lower-cased copy but slices the original, so the casing is
                // kept. For "C:\FSX\SimObjects\A\aircraft.cfg" the marker is found at 7 and
                // "SimObjects\A\aircraft.cfg" is returned.
                return SliceFrom(path.ToLowerInvariant(), path, "simobjects\\");

            case FlightSimulator.MicrosoftFlightSimulator2020:
                // For 2020 and 2024 the markers are matched case-sensitively against the original
                // path, and the first marker found in the listed order wins.
                return SliceFrom(path, path, "community\\")
                    ?? SliceFrom(path, path, "official\\");

            case FlightSimulator.MicrosoftFlightSimulator2024:
                return SliceFrom(path, path, "community\\")
                    ?? SliceFrom(path, path, "streamedpackages\\")
                    ?? SliceFrom(path, path, "official2020\\")
                    ?? SliceFrom(path, path, "official2024\\");

            case FlightSimulator.Prepar3Dv1:
            case FlightSimulator.Prepar3Dv2:
            case FlightSimulator.Prepar3Dv3:
            case FlightSimulator.Prepar3Dv4:
            case FlightSimulator.Prepar3Dv5:
            case FlightSimulator.Prepar3Dv6:
                return SliceFrom(path.ToLowerInvariant(), path, "simobjects\\");

            case FlightSimulator.XPlane10:
            case FlightSimulator.XPlane11:
            case FlightSimulator.XPlane12:
                return SliceFrom(path.ToLowerInvariant(), path, "aircraft\\");

            default:
                return path;
        }
    }

    /// <summary>
    /// The index found in searchTarget is applied to path, so both must line up character for
    /// character, as the lower-cased copies above do. A marker at index 0 is treated the same as a
    /// missing one.
    /// </summary>
    private static string? SliceFrom(string searchTarget, string path, string marker)
    {
        int position = searchTarget.IndexOf(marker, StringComparison.InvariantCulture);
        if (position <= 0)
        {
            return null;
        }

        return path.Substring(position);
    }

    /// <summary>
    /// The simulator's own detent count takes priority; the current aircraft's addon is used only
    /// when the simulator gives none.
    /// </summary>
    private int? GetFlapPositions()
    {
        int? flapPositionsFromSim = this.GetFlapPositionsFromSim();
        return flapPositionsFromSim ?? this.GetFlapPositionsFromAircraftAddon();
    }

    private int? GetFlapPositionsFromAircraftAddon()
    {
        // Null when no aircraft is adopted, it has no addon, or the addon lists no flap positions.
        return this.currentAircraft?.Addon?.FlapPositions?.Length;
    }

    private int? GetFlapPositionsFromSim()
    {
        if (this.isXPlane)
        {
            return null;
        }

        // Null on X-Plane or for a non-positive increment. An increment of 2047 gives 16383 / 2047
        // = 8 by integer division, plus 1, so 9 positions.
        short flapIncrement = this.flapDetentIncrementOffset.Value;

        if (flapIncrement <= 0)
        {
            return null;
        }

        // 16383 is the flap handle max
        return (16383 / flapIncrement) + 1;
    }

    /// <summary>
    /// With no adopted aircraft, any candidate counts as a change, including a null one.
    /// </summary>
    private bool HasAircraftChanged(AircraftInfo? aircraft)
    {
        return this.currentAircraft == null || !IsSameAircraft(this.currentAircraft, aircraft);
    }

    /// <summary>
    /// Identity is addon name, name, type designator and livery. Two aircraft equal in these four
    /// count as the same even if other fields differ.
    /// </summary>
    private static bool IsSameAircraft(AircraftInfo aircraft1, AircraftInfo? aircraft2)
    {
        return aircraft1.AddonName == aircraft2?.AddonName
            && aircraft1.Name == aircraft2?.Name
            && aircraft1.TypeDesignator == aircraft2?.TypeDesignator
            && aircraft1.Livery == aircraft2?.Livery;
    }

    /// <summary>
    /// Adopts a new aircraft only after it stays the same over several calls. The first sighting
    /// sets the counter to 3, the next three calls count it down to 0, and the fifth matching call
    /// adopts it. A different candidate during the wait restarts the count at 3.
    /// </summary>
    private void ChecksAfterAircraftChange(AircraftInfo aircraftInfo)
    {
        // Returning early here leaves any running countdown and the change flag as they are.
        if (!this.HasAircraftChanged(aircraftInfo))
        {
            return;
        }

        if (this.iterationsToAircraftChange == null)
        {
            // First detection of aircraft change.
            this.tempAircraftDuringChange = aircraftInfo;
            this.iterationsToAircraftChange = 3;
            Log.Debug($"First detection of aircraft change. Wait {this.iterationsToAircraftChange + 1} iterations for further aircraft changes.");
            return;
        }

        // After a restart the same call still falls through to the decrement below, so the counter
        // reads 2 when it returns.
        if (this.tempAircraftDuringChange != null && !IsSameAircraft(this.tempAircraftDuringChange, aircraftInfo))
        {
            // Reset
            this.tempAircraftDuringChange = aircraftInfo;
            Log.Debug("Further aircraft change during waiting period, reset timer.");
            this.iterationsToAircraftChange = 3;
        }

        if (this.iterationsToAircraftChange > 0)
        {
            Log.Debug($"Wait {this.iterationsToAircraftChange} iterations for further aircraft changes.");
            this.iterationsToAircraftChange -= 1;
            return;
        }

        // Aircraft change complete
        Log.Debug("Aircraft change complete.");
        // Clearing all countdown state and the change flag together lets the next
        // ProcessAircraftData start fresh. currentAircraft must be set before ReportAircraftData
        // and the checks, which read it.
        this.tempAircraftDuringChange = null;
        this.iterationsToAircraftChange = null;
        this.hasUnprocessedAircraftDataChange = false;
        this.currentAircraft = aircraftInfo;
        this.ReportAircraftData();

        this.CheckAircraftAddon(aircraftInfo);
        this.CheckAircraftName(aircraftInfo);
        this.CheckAircraftTypeDesignator(aircraftInfo);
        // Runs after currentAircraft is set, so the addon flap count compared here belongs to the
        // new aircraft.
        this.CheckAircraftFlaps();
    }

    /// <summary>
    /// Logs a warning only; a missing addon name does not stop adoption.
    /// </summary>
    private void CheckAircraftAddon(AircraftInfo aircraft)
    {
        if (!string.IsNullOrEmpty(aircraft.AddonName))
        {
            return;
        }

        Log.Warn("Unable to determine aircraft addon");
    }

    private void CheckAircraftName(AircraftInfo aircraft)
    {
        if (!string.IsNullOrEmpty(aircraft.Name))
        {
            return;
        }

        Log.Warn("Unable to determine aircraft name");
    }

    private void CheckAircraftTypeDesignator(AircraftInfo aircraft)
    {
        if (!string.IsNullOrEmpty(aircraft.TypeDesignator))
        {
            return;
        }

        Log.Warn("Unable to determine aircraft type");
    }

    /// <summary>
    /// Warns when neither source gives a flap count, or when both give counts that differ. A count
    /// from only one source is accepted silently.
    /// </summary>
    private void CheckAircraftFlaps()
    {
        // Data from simulator
        int? flapPositionsSim = this.GetFlapPositionsFromSim();

        // Data from aircraft.cfg (if aircraft is recognized)
        int? flapPositionsAircraftAddon = this.GetFlapPositionsFromAircraftAddon();

        // Ouput info
        if (!flapPositionsSim.HasValue && !flapPositionsAircraftAddon.HasValue)
        {
            Log.Warn("Unable to determine number of flap positions");
        }
        else if (flapPositionsSim.HasValue && flapPositionsAircraftAddon.HasValue)
        {
            if (flapPositionsSim != flapPositionsAircraftAddon)
            {
                Log.Warn($"Flap positions from simulator ({flapPositionsSim}) and aircraft addon ({flapPositionsAircraftAddon}) differ");
            }
        }
    }

    /// <summary>
    /// Reads the X-Plane flag and versions afresh, not the fields cached by Open.
    /// </summary>
    private string GetConnector()
    {
        if (this.xplaneFlagOffset.Value == 1)
        {
            return $"XPUIPC {this.xpuipcVersionOffset.Value}";
        }

        return $"FSUIPC {FSUIPCConnection.FSUIPCVersion}";
    }

    /// <summary>
    /// Builds key/value pairs of raw offsets and identified fields for the sentry service. Raw
    /// values come from the last Process; optional entries are added only when the simulator
    /// supplies them or the identified value is not null.
    /// </summary>
    private void ReportAircraftData()
    {
        List<(string Key, string Value)> aircraftData =
        [
            ("simulator", this.sentryService.GetSimulatorName(this.FlightSimulator)),
            ("connection", this.GetConnector()),
            ("aircraft.name", this.aircraftNameOffset.Value),
            ("aircraft.path", CleanPath(this.FlightSimulator, this.aircraftAirFileOffset.Value) ?? string.Empty),
        ];

        if (this.FlightSimulator == FlightSimulator.MicrosoftFlightSimulator2024)
        {
            aircraftData.Add(("aircraft.livery", this.aircraftLiveryOffset.Value));
        }

        // ATC fields are left out whenever the flag is not exactly 1, which matches the isXPlane
        // test in Open.
        if (this.xplaneFlagOffset.Value != 1)
        {
            aircraftData.Add(("aircraft.type", this.atcAircraftTypeOffset.Value));
            aircraftData.Add(("aircraft.model", this.atcAircraftModelOffset.Value));
            aircraftData.Add(("aircraft.airline", this.atcAircraftAirlineOffset.Value));
        }

        aircraftData.Add(("aircraft.engines", this.engineCountOffset.Value.ToString()));

        int? flaps = this.GetFlapPositions();
        if (flaps.HasValue)
        {
            aircraftData.Add(("aircraft.flaps", flaps.Value.ToString()));
        }

        if (this.currentAircraft?.AddonName != null)
        {
            aircraftData.Add(("aircraft.identified.addon", this.currentAircraft.AddonName));
        }

        if (this.currentAircraft?.Name != null)
        {
            aircraftData.Add(("aircraft.identified.name", this.currentAircraft.Name));
        }

        if (this.currentAircraft?.TypeDesignator != null)
        {
            aircraftData.Add(("aircraft.identified.type", this.currentAircraft.TypeDesignator));
        }

        if (this.currentAircraft?.Livery != null)
        {
            aircraftData.Add(("aircraft.identified.livery", this.currentAircraft.Livery));
        }
     
        this.sentryService.ReportAircraftData(aircraftData);
    }

    /// <summary>
    /// Returns the flap index. Where the simulator gives no setting, the handle is scaled onto the
    /// detents: with 9 detents, a raw 8191 gives 8191 / 16383 × 8 ≈ 4.0, rounded to 4.
    /// </summary>
    private int GetFlapPosition(int numDetents)
    {
        if (this.isXPlane || this.FlightSimulator == FlightSimulator.MicrosoftFlightSimulator2004)
        {
            // 2004 and XPUIPC do not provide flap position setting
            return Convert.ToInt32(Math.Round((this.flapsOffset.Value / 16383.0) * (numDetents - 1)));
        }

        return this.flapSettingOffset.Value;
    }

    /// <summary>
    /// Pairs each tank's level offset with its capacity offset. The array is built on first use and
    /// cached in fuelTanks.
    /// </summary>
    private (Offset<int> levelOffset, Offset<int> capacityOffset)[] FuelTanks =>
    this.fuelTanks ??=
    [
        (this.tankLevelCenterOffset, this.tankCapacityCenterOffset),
        (this.tankLevelCenter2Offset, this.tankCapacityCenter2Offset),
        (this.tankLevelCenter3Offset, this.tankCapacityCenter3Offset),
        (this.tankLevelLeftMainOffset, this.tankCapacityLeftMainOffset),
        (this.tankLevelLeftTipOffset, this.tankCapacityLeftTipOffset),
        (this.tankLevelLeftAuxOffset, this.tankCapacityLeftAuxOffset),
        (this.tankLevelRightMainOffset, this.tankCapacityRightMainOffset),
        (this.tankLevelRightTipOffset, this.tankCapacityRightTipOffset),
        (this.tankLevelRightAuxOffset, this.tankCapacityRightAuxOffset),
        (this.tankLevelExternal1Offset, this.tankCapacityExternal1Offset),
        (this.tankLevelExternal2Offset, this.tankCapacityExternal2Offset),
    ];

    /// <summary>
    /// Outside 2004 the total fuel offset is multiplied by 0.45359237, the kilograms in a pound. On
    /// 2004 each tank's fraction times its capacity is summed: a half-full tank (4194304) of 1000
    /// gives 500 × 3.04 = 1520 kg.
    /// </summary>
    private double GetFuel()
    {
        if (this.FlightSimulator != FlightSimulator.MicrosoftFlightSimulator2004)
        {
            return this.fuelOffset.Value * 0.45359237;
        }

        return this.FuelTanks.Sum(tank => tank.levelOffset.Value / TankLevelFullScale * tank.capacityOffset.Value) * KgPerUsGallon;
    }

    /// <summary>
    /// Folds an angle into (0, 360] by repeated adding or subtracting of 360. 0 becomes 360, −10
    /// becomes 350, and 725 becomes 5.
    /// </summary>
    private static double ToClosedDegrees(double degrees)
    {
        for (; degrees <= 0; degrees += 360)
        {
        }

        for (; degrees > 360; degrees -= 360)
        {
        }

        return degrees;
    }
}
