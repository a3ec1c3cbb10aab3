/*
 * Flight phases in gate-to-gate order, with GoAround and Crashed appended after Arrived rather
 * than at their point in a flight.
 */
namespace IxlaZa.Core.Models.Enums;

public enum FlightPhase
{
    OnBlocks,
    Boarding,
    Pushback,
    TaxiOut,
    Takeoff,
    Climb,
    Cruise,
    Descent,
    Approach,
    FinalApproach,
    Landing,
    TaxiIn,
    ArrivedAtGate,
    Deboarding,
    Arrived,
    GoAround,
    Crashed
}
