/*
 * Connector types; ISimulatorConnectionService reports one through its nullable ConnectionType.
 */
namespace IxlaZa.Core.Models.Enums;

public enum SimulatorConnectionType
{
    Fsuipc,
    Xpuipc,
    SimConnect,
    XPlaneUdp
}
