/*
 * Tracks flight state from simulator data and raises DataChanged. A flight can be started, ended,
 * or restored from a saved snapshot with its UTC save time, and then resumed. CanStartFlight
 * checks a booking before a flight starts, and two async timers cover connection and data.
 */
using System;
using System.Threading.Tasks;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Events;

namespace IxlaZa.Core.Services;

public interface ISimulatorDataService
{
    event EventHandler<SimulatorDataEventArgs> DataChanged;

    FlightState FlightState { get; }

    void StartFlight(Pilot pilot, Booking flight);

    void EndFlight();

    void RestoreFlight(Pilot pilot, Booking flight, FlightStateSnapshot snapshot, DateTime savedAtUtc);

    void ResumeFlight();

    Task StartConnectionTimer();

    Task StartDataTimer();

    bool CanStartFlight(Booking flight);
}
