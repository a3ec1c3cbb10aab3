/*
 * Saves, loads and clears a flight checkpoint; Load may return null.
 */
using IxlaZa.Core.Models;

namespace IxlaZa.Core.Services;

public interface IFlightRecoveryService
{
    void Save(FlightCheckpoint checkpoint);

    FlightCheckpoint? Load();

    void Clear();
}
