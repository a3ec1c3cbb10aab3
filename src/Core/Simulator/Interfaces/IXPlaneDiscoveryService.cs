/*
 * Starts X-Plane discovery through a single Start method that returns no result.
 */
namespace IxlaZa.Core.Simulator.Interfaces;

public interface IXPlaneDiscoveryService
{
    void Start();
}
