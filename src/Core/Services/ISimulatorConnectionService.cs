/*
 * Simulator connection state and data access. Connect is async, and status changes arrive through
 * StatusUpdated. The connected simulator, connector type, connector version and minimum connector
 * version are all nullable. GetData may return null, and SetFuelKg writes fuel back in whole
 * kilograms.
 */
using System;
using System.Threading.Tasks;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Enums;
using IxlaZa.Core.Models.Events;

namespace IxlaZa.Core.Services;

public interface ISimulatorConnectionService
{
    bool IsConnected { get; }

    FlightSimulator? ConnectedSimulator { get; }

    SimulatorConnectionType? ConnectionType { get; }

    string? ConnectorVersion { get; }

    bool IsOutdatedConnector { get; }

    string? MinimumConnectorVersion { get; }

    event EventHandler<SimulatorConnectionEventArgs> StatusUpdated;

    Task Connect();

    FlightData? GetData();

    void SetFuelKg(int fuelKg);
}
