/*
 * Event payload for a simulator connection. It holds the simulator and connection type, both
 * nullable, the connector version string, and whether that connector is flagged as outdated. All
 * four values are fixed at construction.
 */
using IxlaZa.Core.Models.Enums;

namespace IxlaZa.Core.Models.Events;

public class SimulatorConnectionEventArgs(
    FlightSimulator? flightSimulator,
    SimulatorConnectionType? connectionType,
    string connectorVersion,
    bool isOutdated)
    : EventArgs
{
    public FlightSimulator? FlightSimulator { get; } = flightSimulator;
    public SimulatorConnectionType? ConnectionType { get; } = connectionType;
    public string ConnectorVersion { get; } = connectorVersion;
    public bool IsOutdated { get; } = isOutdated;
}
