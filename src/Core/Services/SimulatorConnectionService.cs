using IxlaZa.Core.Logging;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Enums;
using IxlaZa.Core.Models.Events;
using IxlaZa.Core.Simulator;
using IxlaZa.Core.Simulator.Exceptions;
using IxlaZa.Core.Simulator.Interfaces;

namespace IxlaZa.Core.Services;

/// <summary>
/// Picks and holds the simulator connector. The selection is a sequential
/// waterfall: SimConnect first, then X-Plane UDP, then FSUIPC (which covers
/// both FSX/FS2004 and X-Plane via XPUIPC). Each rung is a single attempt
/// rather than an open-ended retry loop, so a disconnected sim can never
/// stall the application start; the client simply stays disconnected.
/// </summary>
public class SimulatorConnectionService(
    ISettingsService settingsService,
    ISimConnectService simConnectService,
    IXPlaneDiscoveryService xPlaneDiscoveryService,
    IXPlaneService xPlaneService,
    IFsuipcService fsuipcService
) : ISimulatorConnectionService
{
    /// <summary>
    /// Status properties below are only changed through SetConnected and SetDisconnected, which
    /// keep them consistent and raise StatusUpdated.
    /// </summary>
    private static readonly log4net.ILog Log = AppLogger.For<SimulatorConnectionService>();

    // The last failure message per connector, so periodic connection retries
    // log once instead of spamming the log every tick.
    private readonly Dictionary<string, string> lastLoggedFailure = [];

    private ISimulatorInterface? activeSimulatorInterface;
    public bool IsConnected { get; private set; }
    public FlightSimulator? ConnectedSimulator { get; private set; }
    public SimulatorConnectionType? ConnectionType { get; private set; }
    public string? ConnectorVersion { get; private set; }
    public bool IsOutdatedConnector { get; private set; }
    public string? MinimumConnectorVersion { get; private set; }
    public event EventHandler<SimulatorConnectionEventArgs>? StatusUpdated;

    /// <summary>
    /// Any failure while reading drops the connection and returns null, so the next Connect call
    /// starts the waterfall again.
    /// </summary>
    public FlightData? GetData()
    {
        if (!IsConnected || activeSimulatorInterface == null)
        {
            return null;
        }
        try
        {
            activeSimulatorInterface.ProcessData();
            return activeSimulatorInterface.GetData();
        }
        catch (SimulatorTimeoutException e)
        {
            Log.Info("Simulator connection lost (timeout): " + e.Message);
            Disconnect();
        }
        catch (SimulatorNotConnectedException e)
        {
            Log.Info("Simulator connection lost: " + e.Message);
            Disconnect();
        }
        catch (SimulatorException e)
        {
            Log.Info("Simulator connection lost: " + e.Message);
            Disconnect();
        }
        catch (Exception e)
        {
            Log.Error("Error reading simulator data: " + e.Message, e);
            Disconnect();
        }
        return null;
    }

    /// <summary>
    /// Writes are skipped when disconnected, and write errors are logged without disconnecting.
    /// </summary>
    public void SetFuelKg(int fuelKg)
    {
        if (!IsConnected || activeSimulatorInterface == null)
        {
            return;
        }
        try
        {
            activeSimulatorInterface.SetFuelKg(fuelKg);
        }
        catch (Exception e)
        {
            Log.Warn("Error writing fuel to the simulator: " + e.Message, e);
        }
    }

    /// <summary>
    /// Each rung runs only if its settings choice selects it; a successful rung returns
    /// immediately, so later connectors are not tried.
    /// </summary>
    public async Task Connect()
    {
        if (settingsService.MsFsConnectionType == MsFsConnectionType.SimConnect
            && TryConnectSimConnect())
        {
            SetConnected(simConnectService.FlightSimulator, SimulatorConnectionType.SimConnect,
                         simConnectService.ConnectorVersion, null);
            // The active interface is set after SetConnected, so StatusUpdated handlers run before
            // GetData can use the new connector.
            activeSimulatorInterface = simConnectService;
            return;
        }

        var xPlaneUdp = settingsService.XPlaneConnectionType == XPlaneConnectionType.XPlaneUdp;
        if (xPlaneUdp && await TryConnectXPlaneUdp())
        {
            SetConnected(xPlaneService.FlightSimulator, SimulatorConnectionType.XPlaneUdp,
                         xPlaneService.ConnectorVersion, null);
            activeSimulatorInterface = xPlaneService;
            return;
        }

        // FSUIPC serves both simulator families, so it is tried if either setting chooses it.
        var allowMsFs = settingsService.MsFsConnectionType == MsFsConnectionType.Fsuipc;
        var allowXPlane = settingsService.XPlaneConnectionType == XPlaneConnectionType.Xpuipc;
        if (TryConnectFsuipc(allowMsFs, allowXPlane))
        {
            var type = IsXPlane(fsuipcService.FlightSimulator)
                ? SimulatorConnectionType.Xpuipc
                : SimulatorConnectionType.Fsuipc;
            SetConnected(fsuipcService.FlightSimulator, type,
                         fsuipcService.ConnectorVersion, fsuipcService.GetMinimumVersionIfOutdated());
            activeSimulatorInterface = fsuipcService;
            return;
        }

        // Reached when no rung connected; StatusUpdated is raised each time, even if already
        // disconnected.
        SetDisconnected();
    }

    private void SetConnected(FlightSimulator simulator, SimulatorConnectionType connectionType,
                              string connectorVersion, string? minimumVersion)
    {
        Log.Info($"Connected to {simulator} via {connectionType} {connectorVersion}".TrimEnd());
        // Clearing the failure history means the first failure after a later drop is logged at
        // Info again.
        lastLoggedFailure.Clear();
        IsConnected = true;
        ConnectedSimulator = simulator;
        ConnectionType = connectionType;
        ConnectorVersion = connectorVersion;
        MinimumConnectorVersion = minimumVersion;
        IsOutdatedConnector = minimumVersion != null;
        RaiseStatusUpdated();
    }

    private void SetDisconnected()
    {
        IsConnected = false;
        ConnectedSimulator = null;
        ConnectionType = null;
        ConnectorVersion = null;
        MinimumConnectorVersion = null;
        IsOutdatedConnector = false;
        RaiseStatusUpdated();
    }

    /// <summary>
    /// The snapshot leaves out MinimumConnectorVersion; listeners needing it read the property.
    /// </summary>
    private void RaiseStatusUpdated()
    {
        StatusUpdated?.Invoke(this, new SimulatorConnectionEventArgs(ConnectedSimulator,
            ConnectionType, ConnectorVersion, IsOutdatedConnector));
    }

    /// <summary>
    /// Closes the sim-specific connector without changing the overall connection
    /// state.
    /// </summary>
    private void CloseActiveInterface()
    {
        try
        {
            // Matches on the interface type but closes through the injected field for that type.
            switch (activeSimulatorInterface)
            {
                case IXPlaneService:
                    xPlaneService.Close();
                    break;
                case IFsuipcService:
                    fsuipcService.Close();
                    break;
                case ISimConnectService:
                    simConnectService.Close();
                    break;
            }
        }
        catch (Exception e)
        {
            Log.Debug("Error closing the active simulator connection", e);
        }
        // Cleared even when Close threw, so a broken connector is never reused.
        activeSimulatorInterface = null;
    }

    private void Disconnect()
    {
        CloseActiveInterface();
        SetDisconnected();
    }

    // Every Try* method is one connection attempt: it either establishes a
    // connection and reports success, or reports failure. None of them loops
    // or sleeps.

    private bool TryConnectSimConnect()
    {
        try
        {
            simConnectService.Connect();
            return true;
        }
        catch (Exception e)
        {
            LogAttemptFailed("SimConnect", e);
            return false;
        }
    }

    private async Task<bool> TryConnectXPlaneUdp()
    {
        // Multicast discovery is only started here and reported as failure, so the FSUIPC rung
        // still runs on this pass.
        if (settingsService.UseXPlaneMulticast)
        {
            // Multicast discovery is started instead; it never blocks the
            // fallback waterfall.
            xPlaneDiscoveryService.Start();
            return false;
        }
        try
        {
            // Without saved values, the local host and port 49000 are used.
            await xPlaneService.Open(settingsService.XPlaneHost ?? "127.0.0.1",
                                     settingsService.XPlanePort ?? 49000);
            return true;
        }
        catch (Exception e)
        {
            LogAttemptFailed("X-Plane UDP", e);
            return false;
        }
    }

    private bool TryConnectFsuipc(bool allowMsFs, bool allowXPlane)
    {
        if (!allowMsFs && !allowXPlane)
        {
            return false;
        }
        try
        {
            fsuipcService.Open();
        }
        catch (Exception e)
        {
            LogAttemptFailed("FSUIPC", e);
            return false;
        }
        // Opening FSUIPC succeeds for whatever sim is running, so a connection
        // to an excluded simulator (e.g. MSFS over FSUIPC when only X-Plane is
        // allowed) must be rejected and closed.
        var isXPlane = IsXPlane(fsuipcService.FlightSimulator);
        // Keeps the connection only if the simulator that answered belongs to a family whose
        // setting allows FSUIPC.
        if (isXPlane ? allowXPlane : allowMsFs)
        {
            return true;
        }
        Log.Info($"FSUIPC answered for {fsuipcService.FlightSimulator}, which is set to use a different connector — closing it.");
        try
        {
            fsuipcService.Close();
        }
        catch (Exception e)
        {
            Log.Debug("Error closing the unwanted FSUIPC connection: " + e.Message);
        }
        return false;
    }

    /// <summary>
    /// Logs at Info only when the message differs from the last one for this connector; repeats go
    /// to Debug, keeping retries quiet.
    /// </summary>
    private void LogAttemptFailed(string connector, Exception ex)
    {
        if (lastLoggedFailure.TryGetValue(connector, out var previous) && previous == ex.Message)
        {
            Log.Debug($"{connector} connection attempt failed: {ex.Message}");
            return;
        }
        lastLoggedFailure[connector] = ex.Message;
        Log.Info($"{connector} connection attempt failed: {ex.Message}");
    }

    private static bool IsXPlane(FlightSimulator flightSimulator)
    {
        return flightSimulator is FlightSimulator.XPlane10 or FlightSimulator.XPlane11 or FlightSimulator.XPlane12;
    }
}
