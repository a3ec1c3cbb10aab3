using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Enums;

namespace IxlaZa.Core.Simulator;

/// <summary>
/// Base contract implemented by every flight simulator connector
/// (X-Plane, FSUIPC, SimConnect).
/// </summary>
public interface ISimulatorInterface
{
    /// <summary>
    /// Says which simulator this connector is talking to.
    /// </summary>
    FlightSimulator FlightSimulator { get; }

    string? ConnectorVersion { get; }

    void ProcessData();

    /// <summary>
    /// Returns null when there is no data to read.
    /// </summary>
    FlightData? GetData();

    /// <summary>
    /// The fuel amount is in kilograms.
    /// </summary>
    void SetFuelKg(int fuelKg);
}
