/*
 * Holds two flags from a simulator data update: whether new events appeared and whether the flight
 * phase changed. It does not derive from EventArgs.
 */
namespace IxlaZa.Core.Models.Events;

public class SimulatorDataEventArgs(bool hasNewEvents, bool hasChangedFlightPhase)
{
    public bool HasNewEvents { get; } = hasNewEvents;
    public bool HasChangedFlightPhase { get; } = hasChangedFlightPhase;
}
