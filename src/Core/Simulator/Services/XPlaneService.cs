/*
 * Connects to X-Plane over a UDP connection, subscribes to simulator DataRefs and turns their
 * latest values into a FlightData snapshot on each poll. Open runs in a fixed order: it connects,
 * runs IdentifySimulator to set FlightSimulator and ConnectorVersion, runs
 * RegisterAircraftDataRefs, then registers the flight DataRefs. Both later steps read
 * FlightSimulator, so IdentifySimulator must run first. ProcessData reads the DataRef fields,
 * converts units, and watches for aircraft changes, which are reported to the sentry service and
 * logged when details are missing. GetData returns the last snapshot, Close drops the connection
 * and the per-aircraft state, and SetFuelKg writes one DataRef back to the simulator.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Sockets;
using System.Threading.Tasks;
using IxlaZa.Core.Logging;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Enums;
using IxlaZa.Core.Services;
using IxlaZa.Core.Simulator.Converters;
using IxlaZa.Core.Simulator.Exceptions;
using IxlaZa.Core.Simulator.Interfaces;
using log4net;

namespace IxlaZa.Core.Simulator.Services;

public class XPlaneService : IXPlaneService, ISimulatorInterface
{
    private static readonly ILog Log = AppLogger.For<XPlaneService>();
    private readonly ISentryService sentryService;
    private readonly IXPlaneAircraftConverter xPlaneAircraftConverter;

    // Special DataRefs
    private XPlaneDataRef xPlaneVersionDataRef;
    /// <summary>
    /// Used only while identifying the simulator: IdentifySimulator deregisters these after one
    /// valid read, and GetSimulator and GetConnectorVersion then work from the last value they
    /// hold.
    /// </summary>
    private XPlaneDataRefString xPlaneBuildDateDataRef;


    // DataRefs that are never invalid
    private XPlaneDataRef latitudeDataRef;
    /// <summary>
    /// Every DataRef field below stays null until Open has registered it, so readers use
    /// null-conditional access with a fallback value.
    /// </summary>
    private XPlaneDataRef longitudeDataRef;

    // DataRefs that belong to IXplaneData (we communicate using floats)
    private XPlaneDataRef indicatedVerticalSpeedDataRef;
    /// <summary>
    /// Each of these refs carries a single float, including counts and on/off flags, so callers
    /// cast them to int or compare them with 0 and 1.
    /// </summary>
    private XPlaneDataRef gForcesDataRef;
    private XPlaneDataRef indicatedAirSpeedDataRef;
    private XPlaneDataRef groundSpeedDataRef;
    private XPlaneDataRef elevationDataRef;
    private XPlaneDataRef aglDataRef;
    private XPlaneDataRef indicatedAltDataRef;
    private XPlaneDataRef onGroundDataRef;
    private XPlaneDataRef engine1RunningDataRef;
    private XPlaneDataRef engine2RunningDataRef;
    private XPlaneDataRef engine3RunningDataRef;
    private XPlaneDataRef engine4RunningDataRef;
    private XPlaneDataRef engine1ThrottleDataRef;
    private XPlaneDataRef engine2ThrottleDataRef;
    private XPlaneDataRef engine3ThrottleDataRef;
    private XPlaneDataRef engine4ThrottleDataRef;
    private XPlaneDataRef engine1ReverseDataRef;
    private XPlaneDataRef engine2ReverseDataRef;
    private XPlaneDataRef engine3ReverseDataRef;
    private XPlaneDataRef engine4ReverseDataRef;
    private XPlaneDataRef speedbrakeRatioDataRef;
    private XPlaneDataRef autopilotModeDataRef;
    private XPlaneDataRef apuSwitchDataRef;
    private XPlaneDataRef engineCountDataRef;
    private XPlaneDataRef totalFuelDataRef;
    private XPlaneDataRef totalWeightDataRef;
    private XPlaneDataRef pitchDataRef;
    private XPlaneDataRef rollDataRef;
    private XPlaneDataRef gearHandleDataRef;
    private XPlaneDataRef flapDetentsDataRef;
    private XPlaneDataRef flapHandleDataRef;
    private XPlaneDataRef headingTrueDataRef;
    private XPlaneDataRef magVarDataRef;
    private XPlaneDataRef pausedDataRef;
    private XPlaneDataRef simSpeedDataRef;
    private XPlaneDataRef simTimeGroundSpeedDataRef;
    private XPlaneDataRef crashedDataRef;
    private XPlaneDataRef frameRatePeriodDataRef;
    private XPlaneDataRefString aircraftNameDataRef;
    private XPlaneDataRefString aircraftDescriptionDataRef;
    private XPlaneDataRefString aircraftIcaoDataRef;
    private XPlaneDataRefString aircraftRelativePathDataRef;
    private XPlaneDataRefString aircraftLiveryPathDataRef;
    private XPlaneDataRef outsideLightLevelRedDataRef;
    private XPlaneDataRef outsideLightLevelGreenDataRef;
    private XPlaneDataRef outsideLightLevelBlueDataRef;
    private XPlaneDataRef cl650FlapsValueDataRef;
    private XPlaneDataRef taxiLightDataRef;
    private XPlaneDataRef landingLightDataRef;
    private XPlaneDataRef beaconLightDataRef;
    private XPlaneDataRef strobeLightDataRef;
    private XPlaneDataRef navLightDataRef;
    private XPlaneDataRef windDirectionDataRef;
    private XPlaneDataRef windSpeedDataRef;
    private XPlaneDataRef doorOpenDataRef;
    /// <summary>
    /// Null whenever no connection is open; Open, Close and the failure paths in Open set it, and
    /// almost every other member checks it or reads through it.
    /// </summary>
    private XPlaneConnection connection;
    /// <summary>
    /// Last snapshot built by ProcessData; GetData hands it out and throws while it is still null.
    /// </summary>
    private FlightData flightData;

    /// <summary>
    /// Aircraft last accepted by ChecksAfterAircraftChange; null until the first unpaused
    /// ProcessData pass.
    /// </summary>
    private AircraftInfo currentAircraft;
    /// <summary>
    /// Relative path seen on the previous ProcessData pass, compared by HandleAircraftAddonChange
    /// to detect a change of addon.
    /// </summary>
    private string currentAircraftPath;

    public FlightSimulator FlightSimulator { get; private set; }
    public string ConnectorVersion { get; private set; } = string.Empty;

    /// <summary>
    /// Selects the CL650 flap handling in GetFlapPositions and GetFlapPosition; reset to Default by
    /// Close and whenever the path no longer matches.
    /// </summary>
    private Aircraft currentAircraftAddon;
    /// <summary>
    /// Last vertical speed seen while airborne; it stays fixed while on the ground, so it holds the
    /// rate at touchdown.
    /// </summary>
    private double verticalSpeedTouchdown;

    /// <summary>
    /// Update rates passed when registering DataRefs: low for aircraft and version data, normal for
    /// switches and engines, high for position and attitude.
    /// </summary>
    private const int FrequencyLow = 1;
    private const int FrequencyNormal = 2;
    private const int FrequencyHigh = 20;

    /// <summary>
    /// Initializes a new instance of the <see cref="XPlaneService"/> class.
    /// </summary>
    /// <param name="sentryService">The sentry service.</param>
    /// <param name="xPlaneAircraftConverter">The X-Plane aircraft converter.</param>
    public XPlaneService(ISentryService sentryService, IXPlaneAircraftConverter xPlaneAircraftConverter)
    {
        this.sentryService = sentryService;
        this.xPlaneAircraftConverter = xPlaneAircraftConverter;
        currentAircraftAddon = Aircraft.Default;
    }

    /// <summary>
    /// Get the simulator
    /// </summary>
    /// <returns>FlightSimulator</returns>
    private FlightSimulator GetSimulator()
    {
        // The numeric format used changed at X-Plane 12, but we mostly care about which world we're in
        var version = xPlaneVersionDataRef?.Value.ToString(CultureInfo.InvariantCulture);
        // The value is formatted with the invariant culture, so only the first two digits pick the
        // major version; for example 120105 gives "12" and XPlane12.
        if (version != null && version.Length >= 2)
        {
            switch (version.Substring(0, 2))
            {
                case "12": return FlightSimulator.XPlane12;
                case "11": return FlightSimulator.XPlane11;
                case "10": return FlightSimulator.XPlane10;
                default:
                    Log.Warn($"Unknown X-Plane version {version}");
                    // Any other two-digit prefix is logged and treated as X-Plane 12, so
                    // FlightSimulator is never left without a value for multi-digit versions.
                    return FlightSimulator.XPlane12; // Fallback, don't leave undefined
            }
        }

        // Older builds only report zero, check against the outside light levels instead
        if (version == "0")
        {
            // A plain "0" counts as X-Plane 10 only if at least one outside light channel is above
            // zero; with all three null or zero the simulator is reported as Unknown.
            if ((outsideLightLevelRedDataRef == null || outsideLightLevelRedDataRef.Value <= 0f) &&
                (outsideLightLevelGreenDataRef == null || outsideLightLevelGreenDataRef.Value <= 0f) &&
                (outsideLightLevelBlueDataRef == null || outsideLightLevelBlueDataRef.Value <= 0f))
            {
                Log.Warn($"Unknown X-Plane version {version} ({xPlaneBuildDateDataRef?.Value})");
                return FlightSimulator.Unknown;
            }
            return FlightSimulator.XPlane10;
        }

        // Reached when the version is null, or is one character but not "0".
        Log.Warn($"Unknown X-Plane version {version} ({xPlaneBuildDateDataRef?.Value})");
        return FlightSimulator.Unknown;
    }

    /// <summary>
    /// Opens a connection to X-Plane and registers the data refs used
    /// </summary>
    /// <param name="ip">The ip address.</param>
    /// <param name="port">The port.</param>
    public async Task Open(string ip, int port)
    {
        // A second Open without a Close is refused so the existing connection and its refs are not
        // replaced silently.
        if (this.connection != null)
        {
            throw new SimulatorException("X-Plane UDP connection already open");
        }

        // First detect the simulator and register the aircraft data refs.
        try
        {
            // Identification must finish before the aircraft refs are registered, because
            // RegisterAircraftDataRefs decides which string refs to subscribe to from
            // FlightSimulator.
            this.connection = new XPlaneConnection();
            await this.connection.ConnectAsync(ip, port);
            await this.IdentifySimulator();
            await this.RegisterAircraftDataRefs();
        }
        catch (SimulatorNotConnectedException)
        {
            if (connection != null)
            {
                // Each failure path deregisters, disposes and nulls the connection before
                // rethrowing, so a later Open can start again; only unexpected exceptions are
                // logged here.
                await this.connection.DeRegisterAllDataRefsAsync();
                this.connection.Dispose();
                this.connection = null;
            }

            throw;
        }
        catch (SimulatorTimeoutException)
        {
            if (connection != null)
            {
                await this.connection.DeRegisterAllDataRefsAsync();
                this.connection.Dispose();
                this.connection = null;
            }

            throw;
        }
        catch (Exception ex)
        {
            Log.Error($"Failed to open X-Plane UDP connection to {ip}:{port}", ex);
            if (connection != null)
            {
                await this.connection.DeRegisterAllDataRefsAsync();
                this.connection.Dispose();
                this.connection = null;
            }

            throw;
        }

        // Register DataRefs
        this.latitudeDataRef = await this.connection.RegisterDataRefAsync("sim/flightmodel/position/latitude", FrequencyHigh);
        // Every ref past this point is registered only after identification succeeded, which is
        // why the wind refs below can branch on FlightSimulator.
        this.longitudeDataRef = await this.connection.RegisterDataRefAsync("sim/flightmodel/position/longitude", FrequencyHigh);
        this.indicatedVerticalSpeedDataRef = await this.connection.RegisterDataRefAsync("sim/flightmodel/position/vh_ind_fpm", FrequencyHigh);
        this.gForcesDataRef = await this.connection.RegisterDataRefAsync("sim/flightmodel/forces/g_nrml", FrequencyHigh);
        this.indicatedAirSpeedDataRef = await this.connection.RegisterDataRefAsync("sim/flightmodel/position/indicated_airspeed", FrequencyHigh);
        this.groundSpeedDataRef = await this.connection.RegisterDataRefAsync("sim/flightmodel/position/groundspeed", FrequencyHigh);
        this.elevationDataRef = await this.connection.RegisterDataRefAsync("sim/flightmodel/position/elevation", FrequencyHigh);
        this.aglDataRef = await this.connection.RegisterDataRefAsync("sim/flightmodel/position/y_agl", FrequencyHigh);
        this.indicatedAltDataRef = await this.connection.RegisterDataRefAsync("sim/cockpit2/gauges/indicators/altitude_ft_pilot", FrequencyHigh);
        this.onGroundDataRef = await this.connection.RegisterDataRefAsync("sim/flightmodel/failures/onground_any", FrequencyHigh);
        // The engine refs are arrays; the extra argument is the element index, 0 to 3, so only the
        // first four engines are tracked.
        this.engine1RunningDataRef = await this.connection.RegisterDataRefAsync("sim/flightmodel/engine/ENGN_running", 0, FrequencyNormal);
        this.engine2RunningDataRef = await this.connection.RegisterDataRefAsync("sim/flightmodel/engine/ENGN_running", 1, FrequencyNormal);
        this.engine3RunningDataRef = await this.connection.RegisterDataRefAsync("sim/flightmodel/engine/ENGN_running", 2, FrequencyNormal);
        this.engine4RunningDataRef = await this.connection.RegisterDataRefAsync("sim/flightmodel/engine/ENGN_running", 3, FrequencyNormal);
        this.engine1ThrottleDataRef = await this.connection.RegisterDataRefAsync("sim/flightmodel/engine/ENGN_thro", 0, FrequencyNormal);
        this.engine2ThrottleDataRef = await this.connection.RegisterDataRefAsync("sim/flightmodel/engine/ENGN_thro", 1, FrequencyNormal);
        this.engine3ThrottleDataRef = await this.connection.RegisterDataRefAsync("sim/flightmodel/engine/ENGN_thro", 2, FrequencyNormal);
        this.engine4ThrottleDataRef = await this.connection.RegisterDataRefAsync("sim/flightmodel/engine/ENGN_thro", 3, FrequencyNormal);
        this.engine1ReverseDataRef = await this.connection.RegisterDataRefAsync("sim/flightmodel/engine/ENGN_thro_use_rev", 0, FrequencyNormal);
        this.engine2ReverseDataRef = await this.connection.RegisterDataRefAsync("sim/flightmodel/engine/ENGN_thro_use_rev", 1, FrequencyNormal);
        this.engine3ReverseDataRef = await this.connection.RegisterDataRefAsync("sim/flightmodel/engine/ENGN_thro_use_rev", 2, FrequencyNormal);
        this.engine4ReverseDataRef = await this.connection.RegisterDataRefAsync("sim/flightmodel/engine/ENGN_thro_use_rev", 3, FrequencyNormal);
        this.speedbrakeRatioDataRef = await this.connection.RegisterDataRefAsync("sim/flightmodel/controls/sbrkrat", FrequencyNormal);
        this.autopilotModeDataRef = await this.connection.RegisterDataRefAsync("sim/cockpit/autopilot/autopilot_mode", FrequencyNormal);
        this.apuSwitchDataRef = await this.connection.RegisterDataRefAsync("sim/cockpit/engine/APU_switch", FrequencyNormal);
        this.totalFuelDataRef = await this.connection.RegisterDataRefAsync("sim/flightmodel/weight/m_fuel_total", FrequencyNormal);
        this.totalWeightDataRef = await this.connection.RegisterDataRefAsync("sim/flightmodel/weight/m_total", FrequencyNormal);
        this.pitchDataRef = await this.connection.RegisterDataRefAsync("sim/flightmodel/position/theta", FrequencyHigh);
        this.rollDataRef = await this.connection.RegisterDataRefAsync("sim/flightmodel/position/phi", FrequencyHigh);
        this.gearHandleDataRef = await this.connection.RegisterDataRefAsync("sim/cockpit/switches/gear_handle_status", FrequencyNormal);
        this.flapHandleDataRef = await this.connection.RegisterDataRefAsync("sim/flightmodel/controls/flaprqst", FrequencyNormal);
        this.headingTrueDataRef = await this.connection.RegisterDataRefAsync("sim/flightmodel/position/psi", FrequencyHigh);
        this.magVarDataRef = await this.connection.RegisterDataRefAsync("sim/flightmodel/position/magnetic_variation", FrequencyHigh);
        this.pausedDataRef = await this.connection.RegisterDataRefAsync("sim/time/paused", FrequencyNormal);
        this.simSpeedDataRef = await this.connection.RegisterDataRefAsync("sim/time/sim_speed", FrequencyNormal);
        this.simTimeGroundSpeedDataRef = await this.connection.RegisterDataRefAsync("sim/time/ground_speed", FrequencyNormal);
        this.crashedDataRef = await this.connection.RegisterDataRefAsync("sim/flightmodel2/misc/has_crashed", FrequencyNormal);
        this.frameRatePeriodDataRef = await this.connection.RegisterDataRefAsync("sim/operation/misc/frame_rate_period", FrequencyHigh);
        this.taxiLightDataRef = await this.connection.RegisterDataRefAsync("sim/cockpit/electrical/taxi_light_on", FrequencyNormal);
        this.landingLightDataRef = await this.connection.RegisterDataRefAsync("sim/cockpit/electrical/landing_lights_on", FrequencyNormal);
        this.beaconLightDataRef = await this.connection.RegisterDataRefAsync("sim/cockpit/electrical/beacon_lights_on", FrequencyNormal);
        this.strobeLightDataRef = await this.connection.RegisterDataRefAsync("sim/cockpit/electrical/strobe_lights_on", FrequencyNormal);
        this.navLightDataRef = await this.connection.RegisterDataRefAsync("sim/cockpit/electrical/nav_lights_on", FrequencyNormal);
        // Only element 0 of the door array is subscribed, so IsAnyDoorOpen reflects that one door.
        this.doorOpenDataRef = await this.connection.RegisterDataRefAsync("sim/cockpit2/switches/door_open", 0, FrequencyNormal);
        if (this.FlightSimulator == FlightSimulator.XPlane12)
        {
            // X-Plane 12 uses different wind DataRefs, and its speed ref is in metres per second;
            // ProcessData converts that to knots only for X-Plane 12.
            this.windDirectionDataRef = await this.connection.RegisterDataRefAsync("sim/weather/aircraft/wind_now_direction_degt", FrequencyNormal);
            this.windSpeedDataRef = await this.connection.RegisterDataRefAsync("sim/weather/aircraft/wind_now_speed_msc", FrequencyNormal);
        }
        else
        {
            this.windDirectionDataRef = await this.connection.RegisterDataRefAsync("sim/weather/wind_direction_degt", FrequencyNormal);
            this.windSpeedDataRef = await this.connection.RegisterDataRefAsync("sim/weather/wind_speed_kt", FrequencyNormal);
        }
    }

    /// <summary>
    /// Register aircraft info data refs
    /// </summary>
    private async Task RegisterAircraftDataRefs()
    {
        // Like IdentifySimulator, this is a private step that Open calls once the connection
        // exists.
        if (this.connection == null)
        {
            throw new SimulatorNotConnectedException("Connection not open");
        }

        // Get all the available data every second
        this.engineCountDataRef = await this.connection.RegisterDataRefAsync("sim/aircraft/engine/acf_num_engines", FrequencyLow);
        this.flapDetentsDataRef = await this.connection.RegisterDataRefAsync("sim/aircraft/controls/acf_flap_detents", FrequencyLow);
        // String refs take a maximum length in characters as well as a rate; the short delays
        // between batches space out the registrations.
        this.aircraftDescriptionDataRef = await this.connection.RegisterDataRefStringAsync("sim/aircraft/view/acf_descrip", 40, FrequencyLow);
        this.aircraftIcaoDataRef = await this.connection.RegisterDataRefStringAsync("sim/aircraft/view/acf_ICAO", 40, FrequencyLow);
        await Task.Delay(100);
        this.aircraftLiveryPathDataRef = await this.connection.RegisterDataRefStringAsync("sim/aircraft/view/acf_livery_path", 140, FrequencyLow);
        await Task.Delay(100);
        // The UI name and relative path are subscribed only on X-Plane 12, so on older versions
        // these two fields stay null, and GetAircraft and ProcessData get null name and path.
        if (FlightSimulator == FlightSimulator.XPlane12)
        {
            this.aircraftNameDataRef = await this.connection.RegisterDataRefStringAsync("sim/aircraft/view/acf_ui_name", 40, FrequencyLow);
            this.aircraftRelativePathDataRef = await this.connection.RegisterDataRefStringAsync("sim/aircraft/view/acf_relative_path", 100, FrequencyLow);
            await Task.Delay(100);
        }
        
        // Wait up to 1s for the variables to become valid
        int tryCount = 100;
        // Polls every 10 ms for up to 100 tries, about one second, until every registered aircraft
        // ref has received a value; the optional X-Plane 12 refs count only when they are
        // non-null.
        while (tryCount > 0 && 
            (!this.engineCountDataRef.IsValid ||
             !this.aircraftDescriptionDataRef.IsValid ||
             !this.aircraftLiveryPathDataRef.IsValid ||
             !this.aircraftIcaoDataRef.IsValid ||
             (this.aircraftNameDataRef != null && !this.aircraftNameDataRef.IsValid) ||
             (this.aircraftRelativePathDataRef != null && !this.aircraftRelativePathDataRef.IsValid)))
        {
            await Task.Delay(10);
            tryCount--;
        }

        if (tryCount == 0)
        {
            // On timeout Open catches this, tears down the connection and rethrows it.
            throw new SimulatorTimeoutException("Timeout waiting for data");
        }
    }

    /// <summary>
    /// Identify the simulator
    /// </summary>
    private async Task IdentifySimulator()
    {
        // Called by Open right after connecting and before any other refs are registered.
        if (this.connection == null)
        {
            throw new SimulatorNotConnectedException("Connection not open");
        }

        // First we need to know which simulator were working with
        this.xPlaneVersionDataRef = await this.connection.RegisterDataRefAsync("sim/version/xplane_internal_version", FrequencyLow);
        // The light levels are read only for the fallback in GetSimulator when the version reports
        // zero.
        this.xPlaneBuildDateDataRef = await this.connection.RegisterDataRefStringAsync("sim/version/sim_build_string", 20, FrequencyLow);
        this.outsideLightLevelRedDataRef = await this.connection.RegisterDataRefAsync("sim/graphics/misc/outside_light_level_r", FrequencyLow);
        this.outsideLightLevelGreenDataRef = await this.connection.RegisterDataRefAsync("sim/graphics/misc/outside_light_level_g", FrequencyLow);
        this.outsideLightLevelBlueDataRef = await this.connection.RegisterDataRefAsync("sim/graphics/misc/outside_light_level_b", FrequencyLow);

        // Wait up to 1s for the above DataRefs to become valid
        int tryCount = 100;
        // Same one-second wait as in RegisterAircraftDataRefs, over the five identification refs.
        while (tryCount > 0 &&
            (!this.xPlaneVersionDataRef.IsValid ||
             !this.xPlaneBuildDateDataRef.IsValid ||
             !this.outsideLightLevelRedDataRef.IsValid ||
             !this.outsideLightLevelGreenDataRef.IsValid ||
             !this.outsideLightLevelBlueDataRef.IsValid))
        {
            await Task.Delay(10);
            tryCount--;
        }

        if (tryCount == 0)
        {
            throw new SimulatorTimeoutException("Timeout waiting for data");
        }

        // Deregister the now unneeded DataRefs
        await this.connection.DeRegisterDataRefAsync(this.xPlaneVersionDataRef);
        // The refs are deregistered before GetSimulator and GetConnectorVersion run; those two
        // methods work from the values already stored in the ref objects.
        await this.connection.DeRegisterDataRefAsync(this.xPlaneBuildDateDataRef);
        await this.connection.DeRegisterDataRefAsync(this.outsideLightLevelRedDataRef);
        await this.connection.DeRegisterDataRefAsync(this.outsideLightLevelGreenDataRef);
        await this.connection.DeRegisterDataRefAsync(this.outsideLightLevelBlueDataRef);

        // Store the information
        this.FlightSimulator = this.GetSimulator();
        // GetConnectorVersion can return null when neither the version nor the build string is
        // usable, so the empty string keeps ConnectorVersion non-null.
        this.ConnectorVersion = this.GetConnectorVersion() ?? string.Empty;
    }

    private void HandleAircraftAddonChange(string newAircraftPath)
    {
        // ProcessData calls this before updating currentAircraftPath, so the comparison is against
        // the previous pass and unchanged paths cost nothing.
        if (this.connection == null || (this.currentAircraftPath == newAircraftPath))
        {
            return;
        }

        // The addon is detected only when the path contains both substrings, ignoring case; a null
        // path, as on versions before X-Plane 12, always takes the default branch.
        if (newAircraftPath != null && newAircraftPath.Contains("X-Aviation", StringComparison.OrdinalIgnoreCase) && newAircraftPath.Contains("CL650", StringComparison.OrdinalIgnoreCase))
        {
            // X-Aviation Challenger 650
            currentAircraftAddon = Aircraft.XAviationChallenger650;

            // Register DataRef for value
            if (cl650FlapsValueDataRef == null)
            {
                // Registered once and kept until the aircraft changes away, because
                // GetFlapPosition reads this ref for the CL650.
                cl650FlapsValueDataRef = this.connection.RegisterDataRef("CL650/pedestal/flaps_value", FrequencyNormal);
            }
        }
        else
        {
            this.currentAircraftAddon = Aircraft.Default;

            if (cl650FlapsValueDataRef != null)
            {
                // Deregister DataRef
                this.connection.DeRegisterDataRef(this.cl650FlapsValueDataRef);
                // Nulled after deregistering so that a later return to the CL650 registers the ref
                // again.
                cl650FlapsValueDataRef = null;
            }
        }
    }

    /// <summary>
    /// Close the existing X-Plane connection
    /// </summary>
    public void Close()
    {
        this.connection?.Dispose();
        this.connection = null;
        // The refs of the closed connection are gone, so the next one detects the aircraft afresh.
        this.currentAircraftPath = null;
        this.currentAircraftAddon = Aircraft.Default;
        this.cl650FlapsValueDataRef = null;
    }

    /// <summary>
    /// Processes the simulator data
    /// </summary>
    /// <exception cref="SimulatorTimeoutException">No new messages received</exception>
    public void ProcessData()
    {
        // Check the connection hasn't timed out
        if (this.connection?.LastMessageTime == null || (DateTime.UtcNow - this.connection.LastMessageTime.Value).TotalSeconds > 5)
        {
            // Also throws when no connection is open or no message has arrived yet; a gap of more
            // than 5 seconds since the last message counts as a timeout.
            throw new SimulatorTimeoutException("No new messages received");
        }

        AircraftInfo aircraft = this.GetAircraft();

        // Check aircraft update
        var aircraftRelativePath = this.aircraftRelativePathDataRef?.Value;
        // Must run before GetFlapPositions below, because it sets currentAircraftAddon, which
        // decides the flap count used in this snapshot.
        this.HandleAircraftAddonChange(aircraftRelativePath);

        // Update FlightData
        this.currentAircraftPath = aircraftRelativePath;
        // When the aircraft reports one or fewer detents and is not the CL650, the flap position
        // is scaled as if there were 9 positions.
        int numFlapDetents = this.GetFlapPositions() ?? 9;

        // Get the heading
        double headingTrue = this.headingTrueDataRef?.Value ?? 0;
        // Magnetic heading is true heading minus the variation ref; for example 10 true with a
        // variation of 15 gives -5, which ToClosedDegrees turns into 355.
        double headingMag = headingTrue - (this.magVarDataRef?.Value ?? 0);

        // Elevation and height above ground are multiplied by the metres-to-feet factor and ground
        // speed by the metres-per-second-to-knots factor; speedbrake is clamped to 0–150 percent;
        // SimRate is the larger of the two time refs; frames per second is 1 / frame period, so a
        // 0.02 s period gives 50, and a missing or zero period gives 0.
        var flightData = new FlightData
        {
            FlightSimulator = this.FlightSimulator,
            Connection = "UDP " + this.ConnectorVersion,
            Aircraft = aircraft,
            Latitude = this.latitudeDataRef?.Value ?? 0,
            Longitude = this.longitudeDataRef?.Value ?? 0,
            HeadingTrue = ToClosedDegrees(headingTrue),
            HeadingMagnetic = ToClosedDegrees(headingMag),
            Pitch = this.pitchDataRef?.Value ?? 0,
            Roll = this.rollDataRef?.Value ?? 0,
            Altitude = (this.elevationDataRef?.Value ?? 0) * 3.2808399,
            AltitudeAboveGround = (this.aglDataRef?.Value ?? 0) * 3.2808399,
            AltitudeIndicated = this.indicatedAltDataRef?.Value ?? 0,
            IndicatedAirspeed = this.indicatedAirSpeedDataRef?.Value ?? 0,
            GroundSpeed = (this.groundSpeedDataRef?.Value ?? 0) * 1.9438452,
            VerticalSpeed = this.indicatedVerticalSpeedDataRef?.Value ?? 0,
            VerticalAcceleration = this.gForcesDataRef?.Value ?? 0,
            EngineCount = (int)(this.engineCountDataRef?.Value ?? 0),
            EngineRunning = this.GetEnginesRunning(),
            ThrottleLeverPositionPercent = this.GetThrottleLeverPositionPercent(),
            ReverseThrustPercent = this.GetReverseThrustPercent(),
            SpeedbrakeDeployedPercent = Math.Clamp((this.speedbrakeRatioDataRef?.Value ?? 0) * 100.0, 0.0, 150.0),
            AutopilotEngaged = (int)(this.autopilotModeDataRef?.Value ?? 0) == 2,
            AutothrottleEngaged = false,
            ApuRunning = (int)(this.apuSwitchDataRef?.Value ?? 0) >= 1,
            FuelWeight = this.totalFuelDataRef?.Value ?? 0,
            TotalWeight = this.totalWeightDataRef?.Value ?? 0,
            Flaps = this.GetFlapPosition(numFlapDetents),
            IsGearDown = this.gearHandleDataRef == null || this.gearHandleDataRef.Value != 0,
            IsOnGround = (int)(this.onGroundDataRef?.Value ?? 0) == 1,
            IsSlewMode = false, // Not currently available
            HasCrashed = (int)(this.crashedDataRef?.Value ?? 0) == 1,
            IsPaused = (int)(this.pausedDataRef?.Value ?? 0) == 1,
            IsInMenu = false, // Not currently available
            SimRate = Math.Max(this.simSpeedDataRef?.Value ?? 0, this.simTimeGroundSpeedDataRef?.Value ?? 0),
            FramesPerSecond = (double?)this.frameRatePeriodDataRef?.Value > 0 ? 1.0 / this.frameRatePeriodDataRef.Value : 0,
            LightsTaxi = (int)(this.taxiLightDataRef?.Value ?? 0) != 0,
            LightsLanding = (int)(this.landingLightDataRef?.Value ?? 0) != 0,
            LightsBeacon = (int)(this.beaconLightDataRef?.Value ?? 0) != 0,
            LightsStrobe = (int)(this.strobeLightDataRef?.Value ?? 0) != 0,
            LightsNav = (int)(this.navLightDataRef?.Value ?? 0) != 0,
            IsAnyDoorOpen = (int)(this.doorOpenDataRef?.Value ?? 0) != 0,
            WindDirection = this.windDirectionDataRef != null ? (double)this.windDirectionDataRef.Value : null,
            WindSpeed = this.windSpeedDataRef != null ? this.windSpeedDataRef.Value * (FlightSimulator == FlightSimulator.XPlane12 ? 1.9438452 : 1) : null,
        };

        // Track touchdown vertical speed
        if (!flightData.IsOnGround)
        {
            // Updated only while airborne, so after landing VerticalSpeedTouchdown keeps the last
            // airborne value; ChecksAfterAircraftChange resets it to zero when the aircraft
            // changes.
            this.verticalSpeedTouchdown = flightData.VerticalSpeed;
        }

        flightData.VerticalSpeedTouchdown = this.verticalSpeedTouchdown;

        // Do checks for aircraft change
        if (!flightData.IsPaused)
        {
            // Ignore initial aircraft selection (i.e. while paused)
            this.ChecksAfterAircraftChange(aircraft);
        }

        // The snapshot carries currentAircraft rather than the freshly converted aircraft, so it
        // stays null until the first unpaused pass and only changes when HasAircraftChanged
        // accepts a new one.
        flightData.Aircraft = this.currentAircraft;
        this.flightData = flightData;
    }

    /// <summary>
    /// Get the processed data
    /// </summary>
    /// <returns>FlightData</returns>
    public FlightData GetData()
    {
        return this.flightData ?? throw new SimulatorException("Flight data not available");
    }

    /// <summary>
    /// Set fuel in X-Plane (kg total)
    /// </summary>
    /// <param name="fuelKg"></param>
    public void SetFuelKg(int fuelKg)
    {
        // Best-effort; X-Plane is genuinely editable.
        if (this.connection == null)
        {
            // With no connection the call does nothing and does not throw.
            return;
        }

        try
        {
            // Writes the total fuel DataRef directly; any exception from the write is logged as a
            // warning and swallowed.
            this.connection.SetDataRef("sim/flightmodel/weight/m_fuel_total", fuelKg);
        }
        catch (Exception ex)
        {
            Log.Warn("Failed to write fuel to X-Plane.", ex);
        }
    }

    /// <summary>
    /// Gets the aircraft information.
    /// </summary>
    /// <returns>AircraftInfo</returns>
    private AircraftInfo GetAircraft()
    {
        // Each of these can be null, for instance name and relative path before X-Plane 12; the
        // converter receives them as they are.
        var name = this.aircraftNameDataRef?.Value;
        var icao = this.aircraftIcaoDataRef?.Value;
        var description = this.aircraftDescriptionDataRef?.Value;
        var relativePath = this.aircraftRelativePathDataRef?.Value;
        var livery = this.aircraftLiveryPathDataRef?.Value;

        return this.xPlaneAircraftConverter.GetAircraft(name, icao, description, relativePath, livery);
    }

    /// <summary>
    /// Gets the engines running.
    /// </summary>
    /// <returns>Engines Running</returns>
    private bool[] GetEnginesRunning()
    {
        // The array length follows the reported engine count, but only indexes 0 to 3 are filled;
        // with more than four engines the rest stay false, and a count of 0 gives an empty array.
        int numEngines = (int)(this.engineCountDataRef?.Value ?? 0);
        var enginesRunning = new bool[numEngines];
        if (numEngines >= 1)
        {
            enginesRunning[0] = (this.engine1RunningDataRef?.Value ?? 0) == 1;
        }

        if (numEngines >= 2)
        {
            enginesRunning[1] = (this.engine2RunningDataRef?.Value ?? 0) == 1;
        }

        if (numEngines >= 3)
        {
            enginesRunning[2] = (this.engine3RunningDataRef?.Value ?? 0) == 1;
        }

        if (numEngines >= 4)
        {
            enginesRunning[3] = (this.engine4RunningDataRef?.Value ?? 0) == 1;
        }

        return enginesRunning;
    }

    /// <summary>
    /// Gets the throttle lever position percent.
    /// </summary>
    /// <returns>Throttle Lever Position</returns>
    private double GetThrottleLeverPositionPercent()
    {
        // We use the maximum thrust value for any of the engines
        int numEngines = (int)(this.engineCountDataRef?.Value ?? 0);
        // Throttle refs hold a fraction, so the highest one across the counted engines times 100
        // is the percent; for example 0.8 and 0.6 on two engines give 80.
        float thrust = 0.0f;
        if (numEngines >= 1)
        {
            thrust = Math.Max(thrust, this.engine1ThrottleDataRef?.Value ?? 0);
        }

        if (numEngines >= 2)
        {
            thrust = Math.Max(thrust, this.engine2ThrottleDataRef?.Value ?? 0);
        }

        if (numEngines >= 3)
        {
            thrust = Math.Max(thrust, this.engine3ThrottleDataRef?.Value ?? 0);
        }

        if (numEngines >= 4)
        {
            thrust = Math.Max(thrust, this.engine4ThrottleDataRef?.Value ?? 0);
        }

        return thrust * 100.0;
    }

    /// <summary>
    /// Gets the reverse thrust percent.
    /// </summary>
    /// <returns>Reverse Thrust Percent</returns>
    private double GetReverseThrustPercent()
    {
        // If any reverse thrust at all => 100
        int numEngines = (int)(this.engineCountDataRef?.Value ?? 0);
        // Any non-zero reverse flag on a counted engine makes the whole result 100; otherwise it
        // is 0, with nothing in between.
        bool reverse = false;
        if (numEngines >= 1)
        {
            reverse |= (this.engine1ReverseDataRef?.Value ?? 0) != 0;
        }

        if (numEngines >= 2)
        {
            reverse |= (this.engine2ReverseDataRef?.Value ?? 0) != 0;
        }

        if (numEngines >= 3)
        {
            reverse |= (this.engine3ReverseDataRef?.Value ?? 0) != 0;
        }

        if (numEngines >= 4)
        {
            reverse |= (this.engine4ReverseDataRef?.Value ?? 0) != 0;
        }

        if (!reverse)
        {
            return 0.0;
        }

        return 100.0;
    }

    /// <summary>
    /// Gets the flap positions.
    /// </summary>
    /// <returns>Flap Positions</returns>
    private int? GetFlapPositions()
    {
        // The CL650 addon always reports 4 positions, whatever the detent ref says.
        if (currentAircraftAddon == Aircraft.XAviationChallenger650)
        {
            return 4;
        }

        var numFlapDetents = this.flapDetentsDataRef?.Value ?? 0;
        if (numFlapDetents > 1)
        {
            // Positions are detents plus one, counting the retracted setting; for example 3
            // detents give 4 positions.
            return (int)numFlapDetents + 1;
        }

        // Zero or one detent returns null, which makes ProcessData fall back to 9 and
        // CheckAircraftFlaps log a warning.
        return null;
    }

    /// <summary>
    /// Gets the flap position.
    /// </summary>
    /// <param name="numDetents">The number of flap detents.</param>
    /// <returns>Flap Position</returns>
    private int GetFlapPosition(int numDetents)
    {
        if (currentAircraftAddon == Aircraft.XAviationChallenger650)
        {
            // For the CL650 the addon's own flaps value is used directly, truncated to int; it
            // reads 0 while that ref is not registered.
            return (int)(this.cl650FlapsValueDataRef?.Value ?? 0);
        }

        // The handle ref is a 0–1 ratio scaled to the last index; for example 0.67 with 4
        // positions gives 2.01, which rounds to 2.
        return (int)Math.Round((this.flapHandleDataRef?.Value ?? 0) * (numDetents - 1));
    }

    /// <summary>
    /// Determines whether the aircraft has changed.
    /// </summary>
    /// <param name="aircraft">The aircraft.</param>
    /// <returns>
    ///   <c>true</c> if [has aircraft changed] [the specified aircraft]; otherwise, <c>false</c>.
    /// </returns>
    private bool HasAircraftChanged(AircraftInfo aircraft)
    {
        // A null currentAircraft counts as a change; otherwise any difference in addon name, name,
        // type designator or livery does.
        return
            this.currentAircraft == null ||
            this.currentAircraft.AddonName != aircraft.AddonName ||
            this.currentAircraft.Name != aircraft.Name ||
            this.currentAircraft.TypeDesignator != aircraft.TypeDesignator ||
            this.currentAircraft.Livery != aircraft.Livery;
    }

    /// <summary>
    /// Checks to be done after an aircraft change
    /// </summary>
    /// <param name="aircraftInfo">AircraftInfo</param>
    private void ChecksAfterAircraftChange(AircraftInfo aircraftInfo)
    {
        // Called from ProcessData only while the simulator is not paused, so a change made while
        // paused is picked up on the first unpaused pass.
        if (!this.HasAircraftChanged(aircraftInfo))
        {
            return;
        }

        // Reset touchdown rate of descent
        this.verticalSpeedTouchdown = 0.0;

        // Record full aircraft details once the details are valid.
        this.currentAircraft = aircraftInfo;
        // currentAircraft is assigned first because ReportAircraftData reads the identified fields
        // from it.
        this.ReportAircraftData();

        // Check aircraft information
        this.CheckAircraftAddon(aircraftInfo);
        // These checks only log warnings for details the converter could not fill; they do not
        // alter the aircraft.
        this.CheckAircraftName(aircraftInfo);
        this.CheckAircraftTypeDesignator(aircraftInfo);
        this.CheckAircraftFlaps();
    }

    /// <summary>
    /// Checks the aircraft addon is recognised
    /// </summary>
    /// <param name="aircraft">AircraftInfo</param>
    private void CheckAircraftAddon(AircraftInfo aircraft)
    {
        // Check if it's unrecognised
        if (!string.IsNullOrEmpty(aircraft.AddonName))
        {
            // A null or empty addon name counts as unrecognised and is logged.
            return;
        }

        Log.Warn("Unable to determine aircraft addon");
    }

    /// <summary>
    /// Checks the aircraft name is recognised
    /// </summary>
    /// <param name="aircraft">AircraftInfo</param>
    private void CheckAircraftName(AircraftInfo aircraft)
    {
        // Check if it's unrecognised
        if (!string.IsNullOrEmpty(aircraft.Name))
        {
            // A null or empty name counts as unrecognised.
            return;
        }

        Log.Warn("Unable to determine aircraft name");
    }

    /// <summary>
    /// Checks the aircraft type designator is recognised
    /// </summary>
    /// <param name="aircraft">AircraftInfo</param>
    private void CheckAircraftTypeDesignator(AircraftInfo aircraft)
    {
        // Check if it's unrecognised
        if (!string.IsNullOrEmpty(aircraft.TypeDesignator))
        {
            // A null or empty type designator counts as unrecognised.
            return;
        }

        Log.Warn("Unable to determine aircraft type");
    }

    /// <summary>
    /// Checks the aircraft has flaps and isn't an unrecognised addon.
    /// </summary>
    private void CheckAircraftFlaps()
    {
        // Check if it's unrecognised
        if (this.GetFlapPositions() != null)
        {
            // Calls GetFlapPositions, so the CL650 always passes and other aircraft pass only with
            // more than one detent.
            return;
        }

        Log.Warn("Unable to determine number of flap positions");
    }

    /// <summary>
    /// Gets the connector.
    /// </summary>
    /// <returns>
    /// Connector
    /// </returns>
    private string GetConnector()
    {
        // Recomputes the version text from the stored refs rather than using ConnectorVersion, so
        // it can say "UDP " with nothing after it where ConnectorVersion would be empty.
        return "UDP " + this.GetConnectorVersion();
    }

    /// <summary>
    /// Gets the X-Plane version that is running, derived from the internal version number
    /// or, failing that, the build string.
    /// </summary>
    /// <returns>
    /// The X-Plane version that is running.
    /// </returns>
    private string GetConnectorVersion()
    {
        // The float is formatted with the invariant culture, so the parse below only works when it
        // renders as exactly six digits.
        string full = this.xPlaneVersionDataRef?.Value.ToString(CultureInfo.InvariantCulture);
        if (full != null && full.Length == 6)
        {
            // Digits 1–2 are the major version and digits 5–6 the beta number; int.Parse on a
            // leading zero such as "03" yields 3.
            int major = int.Parse(full.Substring(0, 2));
            int beta = int.Parse(full.Substring(4, 2));
            if (major < 12)
            {
                // Before version 12, digits 3–4 form the minor part; for example 114003 gives
                // "11.40 b3".
                return $"{full.Substring(0, 2)}.{full.Substring(2, 2)} b{beta}";
            }

            // From version 12 on, digits 3 and 4 each form a separate part; for example 120105
            // gives "12.0.1 b5".
            return $"{full.Substring(0, 2)}.{full[2]}.{full[3]} b{beta}";
        }

        // When the number is not six digits, the build string from IdentifySimulator is used as it
        // is.
        var shortText = this.xPlaneBuildDateDataRef?.Value;
        if (!string.IsNullOrEmpty(shortText))
        {
            return shortText;
        }

        Log.Warn($"Could not parse X-Plane version number: {full} ({shortText})");
        // May return null when the version ref was never set; IdentifySimulator turns that into an
        // empty string.
        return full;
    }

    /// <summary>
    /// Create sentry vitals data
    /// </summary>
    private void ReportAircraftData()
    {
        // Report X-Plane version and aircraft
        var data = new List<(string Key, string Value)>()
        {
            ("simulator", this.sentryService.GetSimulatorName(this.FlightSimulator)),
            ("connection", this.GetConnector())
        };

        // Name and path keys are added only on X-Plane 12, because only there are those refs
        // registered.
        if (this.FlightSimulator == FlightSimulator.XPlane12)
        {
            // The raw simulator strings are reported with empty strings for nulls, while the
            // identified values below are skipped when null.
            data.Add(("aircraft.name", this.aircraftNameDataRef?.Value ?? string.Empty));
            data.Add(("aircraft.path", this.aircraftRelativePathDataRef?.Value ?? string.Empty));
        }

        data.Add(("aircraft.description", this.aircraftDescriptionDataRef?.Value ?? string.Empty));
        data.Add(("aircraft.liverypath", this.aircraftLiveryPathDataRef?.Value ?? string.Empty));
        data.Add(("aircraft.type", this.aircraftIcaoDataRef?.Value ?? string.Empty));
        data.Add(("aircraft.engines", ((int)(this.engineCountDataRef?.Value ?? 0)).ToString()));
        // The flap count is reported only when GetFlapPositions gives a value, so aircraft with
        // one detent or none have no flaps key.
        var flapDetents = this.GetFlapPositions();
        if (flapDetents.HasValue)
        {
            data.Add(("aircraft.flaps", ((int)flapDetents).ToString()));
        }

        // Report derived aircraft addon name
        if (this.currentAircraft?.AddonName != null)
        {
            data.Add(("aircraft.identified.addon", this.currentAircraft.AddonName));
        }

        // Report derived aircraft name
        if (this.currentAircraft?.Name != null)
        {
            data.Add(("aircraft.identified.name", this.currentAircraft.Name));
        }

        // Report derived aircraft type
        if (this.currentAircraft?.TypeDesignator != null)
        {
            data.Add(("aircraft.identified.type", this.currentAircraft.TypeDesignator));
        }

        // Report derived livery
        if (this.currentAircraft?.Livery != null)
        {
            data.Add(("aircraft.identified.livery", this.currentAircraft.Livery));
        }

        // Sent once for each detected aircraft change, because ChecksAfterAircraftChange is the
        // only caller.
        this.sentryService.ReportAircraftData(data);
    }

    /// <summary>
    /// Converts to closed degrees, e.g. true/mag heading.
    /// </summary>
    /// <param name="degrees">The degrees.</param>
    /// <returns>Degrees</returns>
    private static double ToClosedDegrees(double degrees)
    {
        // Between 0 and 360 degrees
        while (degrees <= 0)
        {
            // The result lies in (0, 360], not [0, 360): 0 becomes 360 and -10 becomes 350.
            degrees += 360;
        }

        // Larger values are reduced by whole turns; for example 725 becomes 5.
        while (degrees > 360)
        {
            degrees -= 360;
        }

        // Every heading in FlightData goes through this, so consumers never see 0 or a negative
        // value.
        return degrees;
    }

    /// <summary>
    /// Enum for aircraft addons that need special handling.
    /// </summary>
    private enum Aircraft
    {
        /// <summary>
        /// Default means no special handling: flaps come from the standard detent and handle refs.
        /// </summary>
        Default = 0,
        /// <summary>
        /// Set by HandleAircraftAddonChange from the relative path; it switches flap count and
        /// position to the CL650 values.
        /// </summary>
        XAviationChallenger650 = 1
    }
}
