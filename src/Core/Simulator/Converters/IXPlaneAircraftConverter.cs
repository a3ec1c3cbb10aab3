using IxlaZa.Core.Models;

namespace IxlaZa.Core.Simulator.Converters;

/// <summary>
/// Converts raw values read from an X-Plane aircraft reading into the shared
/// <see cref="AircraftInfo"/> model.
/// </summary>
public interface IXPlaneAircraftConverter
{
    /// <summary>
    /// X-Plane supplies a description and paths in place of the livery, model and airline fields
    /// used for FSUIPC and SimConnect.
    /// </summary>
    AircraftInfo GetAircraft(
        string name,
        string type,
        string description,
        string relativePath,
        string liveryPath);
}
