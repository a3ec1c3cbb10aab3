using IxlaZa.Core.Models.Enums;

namespace IxlaZa.Core.Helpers;

/// <summary>
/// User-facing names for a simulator and its crash/stuck recovery routine, e.g. "FS2004 (FSUIPC)" or
/// "X-Plane 11". Centralised so the crash and stuck flows, their logs and their alerts all read the same.
/// </summary>
public static class SimulatorDisplay
{
    /// <summary>Short, user-facing simulator name, e.g. "FS2004" or "X-Plane 11".</summary>
    public static string ShortName(FlightSimulator simulator) => simulator switch
    {
        FlightSimulator.MicrosoftFlightSimulator2004 => "FS2004",
        FlightSimulator.MicrosoftFlightSimulatorXRtm
            or FlightSimulator.MicrosoftFlightSimulatorXSp1
            or FlightSimulator.MicrosoftFlightSimulatorXSp2
            or FlightSimulator.MicrosoftFlightSimulatorXAccelerationPack => "FSX",
        FlightSimulator.MicrosoftFlightSimulatorXSteamEdition => "FSX Steam",
        FlightSimulator.MicrosoftFlightSimulator2020 => "MSFS 2020",
        FlightSimulator.MicrosoftFlightSimulator2024 => "MSFS 2024",
        FlightSimulator.Prepar3Dv1 => "Prepar3D v1",
        FlightSimulator.Prepar3Dv2 => "Prepar3D v2",
        FlightSimulator.Prepar3Dv3 => "Prepar3D v3",
        FlightSimulator.Prepar3Dv4 => "Prepar3D v4",
        FlightSimulator.Prepar3Dv5 => "Prepar3D v5",
        FlightSimulator.Prepar3Dv6 => "Prepar3D v6",
        FlightSimulator.XPlane10 => "X-Plane 10",
        FlightSimulator.XPlane11 => "X-Plane 11",
        FlightSimulator.XPlane12 => "X-Plane 12",
        _ => "Simulator",
    };

    /// <summary>Short, user-facing name for the connection type, e.g. "FSUIPC", "SimConnect" or "UDP".</summary>
    public static string ConnectorName(SimulatorConnectionType connectionType) => connectionType switch
    {
        SimulatorConnectionType.Fsuipc => "FSUIPC",
        SimulatorConnectionType.Xpuipc => "XPUIPC",
        SimulatorConnectionType.SimConnect => "SimConnect",
        SimulatorConnectionType.XPlaneUdp => "UDP",
        _ => "Unknown",
    };

    /// <summary>
    /// Full badge string shown in the recovery/status sections, e.g. "FS2004 (FSUIPC)". For X-Plane the
    /// label is just "X-Plane 11" with no connector suffix.
    /// </summary>
    public static string BadgeText(FlightSimulator simulator, SimulatorConnectionType connectionType) =>
        IsXPlane(simulator) ? ShortName(simulator) : $"{ShortName(simulator)} ({ConnectorName(connectionType)})";

    /// <summary>
    /// X-Plane values get no connector suffix in BadgeText; a new X-Plane version must be added
    /// here and in ShortName, or it shows a suffix and falls back to "Simulator".
    /// </summary>
    private static bool IsXPlane(FlightSimulator simulator) => simulator switch
    {
        FlightSimulator.XPlane10 or FlightSimulator.XPlane11 or FlightSimulator.XPlane12 => true,
        _ => false
    };
}
