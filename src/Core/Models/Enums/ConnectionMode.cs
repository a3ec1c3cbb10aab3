/*
 * Simulator connection choices: an overall mode, plus per-platform connector preferences that
 * ISettingsService stores.
 */
namespace IxlaZa.Core.Models.Enums;

public enum ConnectionMode
{
    Automatic,
    SimConnect,
    Fsuipc,
    XPlaneUdp
}

public enum MsFsConnectionType
{
    Fsuipc,
    SimConnect
}

public enum XPlaneConnectionType
{
    XPlaneUdp,
    Xpuipc
}
