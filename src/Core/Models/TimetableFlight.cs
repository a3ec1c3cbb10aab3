/*
 * Models timetable flights and the result of a timetable lookup, including a derived scheduled
 * duration and the list of callsigns the user can choose from.
 */
using System;
using System.Collections.Generic;

namespace IxlaZa.Core.Models;

public class TimetableFlight
{
    public required int Id { get; set; }
    public required string Callsign { get; set; }
    public required string FlightNumber { get; set; }
    public string? AircraftType { get; set; }
    public required string DepartureIcao { get; set; }
    public required string DepartureIata { get; set; }
    public required string DepartureName { get; set; }
    public required string ArrivalIcao { get; set; }
    public required string ArrivalIata { get; set; }
    public required string ArrivalName { get; set; }
    public DateTime? DepartureTime { get; set; }
    public DateTime? ArrivalTime { get; set; }
    public int? DistanceNm { get; set; }
    public string? DepartureGate { get; set; }
    public string? Route { get; set; }
    /// <summary>
    /// Altitude is a string here, while BookFlightRequestDto carries altitude as an int?.
    /// </summary>
    public string? Altitude { get; set; }
    public string? CostIndex { get; set; }
    public string? Remarks { get; set; }
    /// <summary>
    /// Starts as an empty list, so callers can add aircraft without checking for null.
    /// </summary>
    public List<EligibleAircraft> EligibleAircraft { get; set; } = [];

    /// <summary>
    /// Derived from the two times and never stored. It is null when either time is missing or when
    /// arrival is not after departure. Otherwise it is the minute difference rounded with
    /// Math.Round's default round-half-to-even rule. For example, 10:00 to 11:30 gives 90, and a
    /// 90.5-minute gap also gives 90.
    /// </summary>
    public int? ScheduledDurationMinutes
    {
        get
        {
            if (!DepartureTime.HasValue || !ArrivalTime.HasValue)
                return null;

            var minutes = (ArrivalTime.Value - DepartureTime.Value).TotalMinutes;
            return minutes > 0 ? (int)Math.Round(minutes) : null;
        }
    }
}

public class TimetableResult
{
    /// <summary>
    /// The selected callsign and current airport are nullable, and both lists start empty.
    /// </summary>
    public string? SelectedCallsign { get; set; }
    public string? CurrentAirportIcao { get; set; }
    public List<TimetableFlight> Flights { get; set; } = [];
    public List<CallsignOption> AvailableCallsigns { get; set; } = [];
}
