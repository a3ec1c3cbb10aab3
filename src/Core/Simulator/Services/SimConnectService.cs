/*
 * Connects to a flight simulator through SimConnect, asks for the user aircraft's state once per
 * second and turns each reply into a FlightData value. Connect opens the session on a window
 * handle, registers one read definition and one fuel-write definition, and starts the periodic
 * request. After that, each call to NotifyMessage or ProcessData pumps the queued messages, which
 * raise the handlers that replace the cached flightData. GetData returns the latest cached value
 * and SetFuelKg writes total fuel weight back. Close or a quit message tears the session down
 * through DisconnectInternal, which clears the cache and the connected flag together.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using log4net;
using Microsoft.FlightSimulator.SimConnect;
using IxlaZa.Core.Logging;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Enums;
using IxlaZa.Core.Simulator.Exceptions;
using IxlaZa.Core.Simulator.Interfaces;
using FlightSimulatorType = IxlaZa.Core.Models.Enums.FlightSimulator;

namespace IxlaZa.Core.Simulator.Services;

public class SimConnectService : ISimConnectService
{
    private static readonly ILog Log = AppLogger.For<SimConnectService>();
    /// <summary>
    /// Message id passed to the SimConnect constructor in Connect, along with the window given by
    /// WindowHandle, as the id SimConnect uses when it signals that window.
    /// </summary>
    private const int SimConnectMessageId = 1026;

    /// <summary>
    /// Null whenever no session is open; DisconnectInternal always resets it to null.
    /// </summary>
    private SimConnect? simConnect;
    /// <summary>
    /// Latest converted snapshot; null before the first FlightData reply arrives and after any
    /// disconnect, and GetData throws in both cases.
    /// </summary>
    private FlightData? flightData;
    /// <summary>
    /// Set only after Connect finishes every setup step, so a partly built session never counts as
    /// connected.
    /// </summary>
    private bool isConnected;

    /// <summary>
    /// Must hold a non-zero handle before Connect is called, or Connect throws
    /// SimulatorNotReadyException.
    /// </summary>
    public nint? WindowHandle { get; set; }
    /// <summary>
    /// Keeps its 2020 default until Connect succeeds; each successful Connect detects it again, and
    /// every later FlightData copies it.
    /// </summary>
    public FlightSimulatorType FlightSimulator { get; private set; } = FlightSimulatorType.MicrosoftFlightSimulator2020;
    /// <summary>
    /// Empty until Connect succeeds; after that it holds the SimConnect assembly version, or the
    /// literal "SimConnect" when the assembly reports none. OnRecvSimObjectData prefixes it with
    /// "SimConnect " for the Connection field.
    /// </summary>
    public string ConnectorVersion { get; private set; } = string.Empty;

    private static FlightSimulatorType DetectSimulator()
    {
        // Detection relies only on the process name: if a process called FlightSimulator2024 is
        // running, the 2024 value is chosen. In any other case, including when no simulator
        // process is running at all, it falls back to 2020.
        var fs2024Running = Process.GetProcessesByName("FlightSimulator2024").Length > 0;
        return fs2024Running
            ? FlightSimulatorType.MicrosoftFlightSimulator2024
            : FlightSimulatorType.MicrosoftFlightSimulator2020;
    }

    public void Connect()
    {
        // A second call while connected does nothing, so the existing session and its settings are
        // kept.
        if (isConnected)
            return;

        if (!WindowHandle.HasValue || WindowHandle.Value == nint.Zero)
            throw new SimulatorNotReadyException("SimConnect requires a valid window handle.");

        try
        {
            // SimConnect uses the window handle and message id to signal waiting messages. The
            // handlers are attached straight after, before any message is dispatched.
            simConnect = new SimConnect("bellaVia Connect", WindowHandle.Value, SimConnectMessageId, null, 0);
            simConnect.OnRecvOpen += OnRecvOpen;
            simConnect.OnRecvQuit += OnRecvQuit;
            simConnect.OnRecvException += OnRecvException;
            simConnect.OnRecvSimobjectData += OnRecvSimObjectData;

            // The struct is registered only after all of its variables have been added.
            // SimConnectSnapshot's fields must follow the same order and types as the calls in
            // RegisterDataDefinitions.
            RegisterDataDefinitions(simConnect);
            simConnect.RegisterDataDefineStruct<SimConnectSnapshot>(DataDefinition.FlightData);
            // A separate one-variable definition used only for writing, so SetFuelKg can set fuel
            // without sending the whole read layout.
            simConnect.AddToDataDefinition(
                DataDefinition.SetFuel,
                "FUEL TOTAL QUANTITY WEIGHT",
                "pounds",
                SIMCONNECT_DATATYPE.FLOAT64,
                0.0f,
                SimConnect.SIMCONNECT_UNUSED);
            simConnect.RegisterDataDefineStruct<SetFuelData>(DataDefinition.SetFuel);

            // Asks for the user aircraft once per simulator second. Replies are queued and reach
            // OnRecvSimObjectData only when NotifyMessage calls ReceiveMessage.
            simConnect.RequestDataOnSimObject(
                DataRequest.FlightData,
                DataDefinition.FlightData,
                SimConnect.SIMCONNECT_OBJECT_ID_USER,
                SIMCONNECT_PERIOD.SECOND,
                SIMCONNECT_DATA_REQUEST_FLAG.DEFAULT,
                0,
                0,
                0);

            ConnectorVersion = typeof(SimConnect).Assembly.GetName().Version?.ToString() ?? "SimConnect";
            // Detection runs only after the session has opened, so FlightSimulator is refreshed
            // only on a successful connect.
            FlightSimulator = DetectSimulator();
            isConnected = true;
        }
        catch (COMException ex)
        {
            // A session opened before the failure is closed, so a retry starts clean.
            DisconnectInternal();
            throw new SimulatorNotConnectedException("Unable to open SimConnect session.", ex);
        }
        catch (Exception ex)
        {
            // Any other failure also tears down the partial session before it is wrapped, so
            // isConnected stays false and simConnect is null.
            DisconnectInternal();
            throw new SimulatorException("Unexpected SimConnect initialization error.", ex);
        }
    }

    public void Close()
    {
        // Calling it when already closed only resets the flags again, because DisconnectInternal
        // returns early when no session exists.
        DisconnectInternal();
    }

    public void NotifyMessage()
    {
        // Returns silently when there is no session, so a pump loop can keep calling it after a
        // quit message has closed the session.
        if (!isConnected || simConnect is null)
            return;

        try
        {
            // Dispatches the queued messages and raises the OnRecv handlers during this call. A
            // quit message can therefore close the session before the call returns.
            simConnect.ReceiveMessage();
        }
        catch (COMException ex)
        {
            // A receive failure closes the session first, so the caller sees the disconnected
            // state along with the exception.
            DisconnectInternal();
            throw new SimulatorNotConnectedException("SimConnect message receive failed.", ex);
        }
    }

    /// <summary>
    /// Unlike NotifyMessage, this throws when not connected.
    /// </summary>
    public void ProcessData()
    {
        if (!isConnected || simConnect is null)
            throw new SimulatorNotConnectedException("SimConnect is not connected.");

        // Once the check above passes, the inner call's own check passes too, so its COMException
        // handling applies here as well.
        NotifyMessage();
    }

    public FlightData GetData()
    {
        // Returns the same cached object until the next reply replaces it. It throws both before
        // the first data arrives and after a disconnect.
        return flightData ?? throw new SimulatorException("SimConnect flight data is not available yet.");
    }

    public void SetFuelKg(int fuelKg)
    {
        // Writes are dropped without an error when there is no session.
        if (!isConnected || simConnect is null)
            return;

        try
        {
            // Converts kilograms to pounds, the unit the SetFuel definition was registered with.
            // For example, 1000 kg / 0.45359237 is about 2204.6 lb.
            var setData = new SetFuelData
            {
                FuelTotalQuantityWeight = fuelKg / 0.45359237
            };

            simConnect.SetDataOnSimObject(
                DataDefinition.SetFuel,
                SimConnect.SIMCONNECT_OBJECT_ID_USER,
                SIMCONNECT_DATA_SET_FLAG.DEFAULT,
                setData);
        }
        catch (Exception ex)
        {
            // Write errors are only logged as warnings and never reach the caller.
            Log.Warn("Failed to write fuel to SimConnect.", ex);
        }
    }

    /// <summary>
    /// Each call appends one variable to the FlightData definition, in order. This order is the
    /// byte layout that SimConnectSnapshot is read with, so adding, removing or moving a line needs
    /// the same change in the struct. Numeric and Bool values use FLOAT64 or INT32, and the three
    /// text values use fixed STRING256 or STRING32 widths with no unit.
    /// </summary>
    private static void RegisterDataDefinitions(SimConnect simConnect)
    {
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "PLANE LATITUDE", "degrees", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "PLANE LONGITUDE", "degrees", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "PLANE HEADING DEGREES TRUE", "degrees", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "PLANE HEADING DEGREES MAGNETIC", "degrees", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "PLANE PITCH DEGREES", "degrees", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "PLANE BANK DEGREES", "degrees", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "PLANE ALTITUDE", "feet", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "PLANE ALT ABOVE GROUND", "feet", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "INDICATED ALTITUDE", "feet", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "AIRSPEED INDICATED", "knots", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "GROUND VELOCITY", "knots", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "VERTICAL SPEED", "feet per minute", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "G FORCE", "GForce", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "SIM RATE", "number", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "FRAME RATE", "frames per second", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        // Registered as INT32 to match the int field. OnRecvSimObjectData clamps the count to the
        // range 0 to 4, because only four engine slots are requested.
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "NUMBER OF ENGINES", "number", SIMCONNECT_DATATYPE.INT32, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "GENERAL ENG COMBUSTION:1", "Bool", SIMCONNECT_DATATYPE.INT32, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "GENERAL ENG COMBUSTION:2", "Bool", SIMCONNECT_DATATYPE.INT32, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "GENERAL ENG COMBUSTION:3", "Bool", SIMCONNECT_DATATYPE.INT32, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "GENERAL ENG COMBUSTION:4", "Bool", SIMCONNECT_DATATYPE.INT32, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "GENERAL ENG THROTTLE LEVER POSITION:1", "percent", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "GENERAL ENG THROTTLE LEVER POSITION:2", "percent", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "GENERAL ENG THROTTLE LEVER POSITION:3", "percent", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "GENERAL ENG THROTTLE LEVER POSITION:4", "percent", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "SPOILERS HANDLE POSITION", "percent over 100", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "AUTOPILOT MASTER", "Bool", SIMCONNECT_DATATYPE.INT32, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "AUTOPILOT THROTTLE ARM", "Bool", SIMCONNECT_DATATYPE.INT32, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "APU SWITCH", "Bool", SIMCONNECT_DATATYPE.INT32, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "FUEL TOTAL QUANTITY WEIGHT", "pounds", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "TOTAL WEIGHT", "pounds", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "FLAPS HANDLE PERCENT", "percent over 100", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "GEAR HANDLE POSITION", "Bool", SIMCONNECT_DATATYPE.INT32, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "SIM ON GROUND", "Bool", SIMCONNECT_DATATYPE.INT32, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "IS SLEW ACTIVE", "Bool", SIMCONNECT_DATATYPE.INT32, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "SIM PAUSED", "Bool", SIMCONNECT_DATATYPE.INT32, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "CRASH FLAG", "Bool", SIMCONNECT_DATATYPE.INT32, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        // String widths must equal the SizeConst values on Title, AtcType and AtcModel, or every
        // field after them would be read from the wrong offset.
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "TITLE", null, SIMCONNECT_DATATYPE.STRING256, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "ATC TYPE", null, SIMCONNECT_DATATYPE.STRING32, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "ATC MODEL", null, SIMCONNECT_DATATYPE.STRING32, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "LIGHT TAXI", "Bool", SIMCONNECT_DATATYPE.INT32, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "LIGHT LANDING", "Bool", SIMCONNECT_DATATYPE.INT32, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "LIGHT BEACON", "Bool", SIMCONNECT_DATATYPE.INT32, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "LIGHT STROBE", "Bool", SIMCONNECT_DATATYPE.INT32, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "LIGHT NAV", "Bool", SIMCONNECT_DATATYPE.INT32, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "LIGHT LOGO", "Bool", SIMCONNECT_DATATYPE.INT32, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "LIGHT WING", "Bool", SIMCONNECT_DATATYPE.INT32, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "LIGHT RECOGNITION", "Bool", SIMCONNECT_DATATYPE.INT32, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "EXIT OPEN:1", "Bool", SIMCONNECT_DATATYPE.INT32, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "AMBIENT WIND DIRECTION", "degrees", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, SimConnect.SIMCONNECT_UNUSED);
        simConnect.AddToDataDefinition(DataDefinition.FlightData, "AMBIENT WIND VELOCITY", "knots", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, SimConnect.SIMCONNECT_UNUSED);
    }

    private void OnRecvOpen(SimConnect sender, SIMCONNECT_RECV_OPEN data)
    {
        // Only logs the application name reported by the simulator; the connection state is set by
        // Connect, not here.
        Log.Info($"SimConnect connected: {data.szApplicationName}");
    }

    private void OnRecvQuit(SimConnect sender, SIMCONNECT_RECV data)
    {
        Log.Info("SimConnect session ended by simulator.");
        // Clears the cache and the connected flag, so GetData throws and NotifyMessage returns
        // until Connect is called again.
        DisconnectInternal();
    }

    private void OnRecvException(SimConnect sender, SIMCONNECT_RECV_EXCEPTION data)
    {
        // Exceptions reported by the simulator are only logged by their code number and do not
        // change the connection state.
        Log.Warn($"SimConnect exception: {data.dwException}");
    }

    private void OnRecvSimObjectData(SimConnect sender, SIMCONNECT_RECV_SIMOBJECT_DATA data)
    {
        // Replies for any other request id are ignored; only the periodic FlightData request is
        // handled.
        if (data.dwRequestID != (uint)DataRequest.FlightData)
            return;

        // The payload is the struct registered for the FlightData definition in Connect.
        var snapshot = (SimConnectSnapshot)data.dwData[0];
        // Clamping keeps the array length and the per-engine checks within the four requested
        // slots. For example, a reported count of 6 becomes 4, and a zero or negative count gives
        // an empty array.
        var engineCount = Math.Clamp(snapshot.NumberOfEngines, 0, 4);
        var engineRunning = new bool[engineCount];
        if (engineCount >= 1) engineRunning[0] = snapshot.GeneralEngCombustion1 != 0;
        if (engineCount >= 2) engineRunning[1] = snapshot.GeneralEngCombustion2 != 0;
        if (engineCount >= 3) engineRunning[2] = snapshot.GeneralEngCombustion3 != 0;
        if (engineCount >= 4) engineRunning[3] = snapshot.GeneralEngCombustion4 != 0;

        // Lever positions above zero count as forward thrust and positions below zero as reverse,
        // and each total is the largest value among the counted engines. For example, with two
        // engines at 30 and -20, throttlePercent is 30 and reversePercent is 20. Values for
        // engines past engineCount are ignored, and with no engines both stay 0.
        var throttlePercent = 0.0;
        var reversePercent = 0.0;
        if (engineCount >= 1) throttlePercent = Math.Max(throttlePercent, snapshot.GeneralEngThrottleLeverPosition1);
        if (engineCount >= 2) throttlePercent = Math.Max(throttlePercent, snapshot.GeneralEngThrottleLeverPosition2);
        if (engineCount >= 3) throttlePercent = Math.Max(throttlePercent, snapshot.GeneralEngThrottleLeverPosition3);
        if (engineCount >= 4) throttlePercent = Math.Max(throttlePercent, snapshot.GeneralEngThrottleLeverPosition4);
        if (engineCount >= 1) reversePercent = Math.Max(reversePercent, -snapshot.GeneralEngThrottleLeverPosition1);
        if (engineCount >= 2) reversePercent = Math.Max(reversePercent, -snapshot.GeneralEngThrottleLeverPosition2);
        if (engineCount >= 3) reversePercent = Math.Max(reversePercent, -snapshot.GeneralEngThrottleLeverPosition3);
        if (engineCount >= 4) reversePercent = Math.Max(reversePercent, -snapshot.GeneralEngThrottleLeverPosition4);

        // A new object replaces the cache on each reply, so a FlightData already returned by
        // GetData is left as it was. Flaps clamps the handle fraction to 0 to 1 and scales it to 0
        // to 10 with default rounding: 0.375 gives 4, while 0.25 gives 2.5, which rounds to even,
        // 2. VerticalSpeedTouchdown repeats the current vertical speed and IsInMenu is always
        // false. IsAnyDoorOpen reflects only the first exit, and LightsRunwayTurnoff is filled
        // from the recognition light.
        flightData = new FlightData
        {
            FlightSimulator = FlightSimulator,
            Connection = $"SimConnect {ConnectorVersion}",
            Latitude = snapshot.Latitude,
            Longitude = snapshot.Longitude,
            HeadingTrue = snapshot.PlaneHeadingDegreesTrue,
            HeadingMagnetic = snapshot.PlaneHeadingDegreesMagnetic,
            Pitch = snapshot.PlanePitchDegrees,
            Roll = snapshot.PlaneBankDegrees,
            Altitude = snapshot.PlaneAltitude,
            AltitudeAboveGround = snapshot.PlaneAltitudeAboveGround,
            AltitudeIndicated = snapshot.IndicatedAltitude,
            IndicatedAirspeed = snapshot.AirspeedIndicated,
            GroundSpeed = snapshot.GroundVelocity,
            VerticalSpeed = snapshot.VerticalSpeed,
            VerticalSpeedTouchdown = snapshot.VerticalSpeed,
            VerticalAcceleration = snapshot.GForce,
            EngineCount = engineCount,
            EngineRunning = engineRunning,
            ThrottleLeverPositionPercent = throttlePercent,
            ReverseThrustPercent = reversePercent,
            SpeedbrakeDeployedPercent = snapshot.SpoilersHandlePosition,
            AutopilotEngaged = snapshot.AutopilotMaster != 0,
            AutothrottleEngaged = snapshot.AutopilotThrottleArm != 0,
            ApuRunning = snapshot.ApuSwitch != 0,
            FuelWeight = snapshot.FuelTotalQuantityWeight,
            TotalWeight = snapshot.TotalWeight,
            Flaps = Convert.ToInt32(Math.Round(Math.Clamp(snapshot.FlapsHandlePercent, 0.0, 1.0) * 10.0)),
            IsGearDown = snapshot.GearHandlePosition != 0,
            IsOnGround = snapshot.SimOnGround != 0,
            IsSlewMode = snapshot.IsSlewActive != 0,
            HasCrashed = snapshot.CrashFlag != 0,
            IsPaused = snapshot.SimPaused != 0,
            IsInMenu = false,
            SimRate = snapshot.SimRate,
            FramesPerSecond = snapshot.FrameRate,
            LightsTaxi = snapshot.LightTaxi != 0,
            LightsLanding = snapshot.LightLanding != 0,
            LightsBeacon = snapshot.LightBeacon != 0,
            LightsStrobe = snapshot.LightStrobe != 0,
            LightsNav = snapshot.LightNav != 0,
            LightsLogo = snapshot.LightLogo != 0,
            LightsWing = snapshot.LightWing != 0,
            LightsRunwayTurnoff = snapshot.LightRecognition != 0,
            IsAnyDoorOpen = snapshot.ExitOpen1 != 0,
            WindDirection = snapshot.AmbientWindDirection,
            WindSpeed = snapshot.AmbientWindVelocity,
            Aircraft = BuildAircraft(snapshot)
        };
    }

    private static AircraftInfo BuildAircraft(SimConnectSnapshot snapshot)
    {
        // Fixed-width strings may be null or padded, so each is trimmed and null becomes empty.
        var title = snapshot.Title?.Trim() ?? string.Empty;
        var atcType = snapshot.AtcType?.Trim() ?? string.Empty;
        var atcModel = snapshot.AtcModel?.Trim() ?? string.Empty;

        // The title fills the name fields, the ATC type fills the designator and the ATC model
        // fills the livery and description. AircraftNames is empty when the title is blank, and
        // Simulators always lists both simulator versions, whatever was detected.
        return new AircraftInfo
        {
            AddonName = title,
            Name = title,
            TypeDesignator = atcType,
            Livery = atcModel,
            Addon = new Addon
            {
                Name = title,
                AircraftNames = string.IsNullOrWhiteSpace(title) ? [] : [title],
                AircraftType = atcType,
                AircraftFile = string.Empty,
                Simulators = [FlightSimulatorType.MicrosoftFlightSimulator2020, FlightSimulatorType.MicrosoftFlightSimulator2024],
                ReportedType = atcType,
                Description = atcModel
            }
        };
    }

    /// <summary>
    /// State is reset before any disposal so GetData and NotifyMessage stop at once even if
    /// disposal throws. The finally block always drops the reference, so a later Connect creates a
    /// new session.
    /// </summary>
    private void DisconnectInternal()
    {
        isConnected = false;
        flightData = null;

        if (simConnect is null)
            return;

        try
        {
            // Handlers are detached so the old session object no longer holds references to this
            // instance's methods.
            simConnect.OnRecvOpen -= OnRecvOpen;
            simConnect.OnRecvQuit -= OnRecvQuit;
            simConnect.OnRecvException -= OnRecvException;
            simConnect.OnRecvSimobjectData -= OnRecvSimObjectData;
            simConnect.Dispose();
        }
        catch (Exception ex)
        {
            // Errors from detaching or disposal are logged at debug level and not rethrown, so
            // this method does not throw to Close or to the error paths in Connect and
            // NotifyMessage.
            Log.Debug("Error while disposing SimConnect", ex);
        }
        finally
        {
            simConnect = null;
        }
    }

    /// <summary>
    /// Ids for the two client data definitions: FlightData for reading and SetFuel for writing.
    /// Their values are passed to SimConnect as definition ids.
    /// </summary>
    private enum DataDefinition
    {
        FlightData,
        SetFuel
    }

    /// <summary>
    /// Request id that OnRecvSimObjectData checks to recognise the periodic reply.
    /// </summary>
    private enum DataRequest
    {
        FlightData
    }

    /// <summary>
    /// Sequential layout with Pack = 1 leaves no padding between the ints and doubles, so the
    /// fields line up with the values in the order they are added. Field order and types must
    /// mirror RegisterDataDefinitions exactly.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct SimConnectSnapshot
    {
        public double Latitude;
        public double Longitude;
        public double PlaneHeadingDegreesTrue;
        public double PlaneHeadingDegreesMagnetic;
        public double PlanePitchDegrees;
        public double PlaneBankDegrees;
        public double PlaneAltitude;
        public double PlaneAltitudeAboveGround;
        public double IndicatedAltitude;
        public double AirspeedIndicated;
        public double GroundVelocity;
        public double VerticalSpeed;
        public double GForce;
        public double SimRate;
        public double FrameRate;
        /// <summary>
        /// The int fields receive the INT32 variables; Bool values arrive as zero or non-zero and
        /// are tested with != 0.
        /// </summary>
        public int NumberOfEngines;
        public int GeneralEngCombustion1;
        public int GeneralEngCombustion2;
        public int GeneralEngCombustion3;
        public int GeneralEngCombustion4;
        public double GeneralEngThrottleLeverPosition1;
        public double GeneralEngThrottleLeverPosition2;
        public double GeneralEngThrottleLeverPosition3;
        public double GeneralEngThrottleLeverPosition4;
        public double SpoilersHandlePosition;
        public int AutopilotMaster;
        public int AutopilotThrottleArm;
        public int ApuSwitch;
        public double FuelTotalQuantityWeight;
        public double TotalWeight;
        public double FlapsHandlePercent;
        public int GearHandlePosition;
        public int SimOnGround;
        public int IsSlewActive;
        public int SimPaused;
        public int CrashFlag;

        /// <summary>
        /// ByValTStr with SizeConst 256 reads the fixed STRING256 slot inline within the struct.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string? Title;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string? AtcType;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string? AtcModel;

        public int LightTaxi;
        public int LightLanding;
        public int LightBeacon;
        public int LightStrobe;
        public int LightNav;
        public int LightLogo;
        public int LightWing;
        public int LightRecognition;
        public int ExitOpen1;
        public double AmbientWindDirection;
        public double AmbientWindVelocity;
    }

    /// <summary>
    /// Layout for the SetFuel definition: one FLOAT64 in pounds, written by SetFuelKg.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct SetFuelData
    {
        public double FuelTotalQuantityWeight;
    }
}
