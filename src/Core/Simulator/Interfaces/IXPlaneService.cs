/*
 * X-Plane connector that is opened asynchronously by IP and port, and closed synchronously.
 */
using IxlaZa.Core.Models;
using IxlaZa.Core.Simulator;

namespace IxlaZa.Core.Simulator.Interfaces;

public interface IXPlaneService : ISimulatorInterface
{
    Task Open(string ip, int port);

    void Close();
}
