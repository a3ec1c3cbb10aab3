using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Enums;

namespace IxlaZa.Core.Simulator.Converters;

/// <summary>
/// Converts raw values read from an FSUIPC or SimConnect aircraft reading
/// into the shared <see cref="AircraftInfo"/> model.
/// </summary>
public interface IFsuipcSimConnectAircraftConverter
{
    /// <summary>
    /// Every argument is a plain string as read from the simulator, and each reading becomes one
    /// AircraftInfo.
    /// </summary>
    AircraftInfo GetAircraft(
        FlightSimulator simulator,
        string name,
        string livery,
        string type,
        string model,
        string airline,
        string path);
}
