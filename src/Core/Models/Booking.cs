/*
 * Carries one flight booking: route airports and times, dispatch details, load figures, the
 * assigned aircraft with its state and weights, and one sound per flight phase from boarding to
 * deboarding. EstimatedDurationMinutes is the only computed member. It derives a planned length in
 * minutes from the estimated times and falls back to the schedule for each end.
 */
using System;
using IxlaZa.Core.Models.Enums;

namespace IxlaZa.Core.Models
{
    public class Booking
    {
        public required int               Id                { get; set; }
        public required string            Callsign          { get; set; }
        public required string            FlightNumber      { get; set; }
        public required Airport           Departure         { get; set; }
        public required Airport           Arrival           { get; set; }
        public          DateTime?         DepartureTime     { get; set; }

        public DateTime? ArrivalTime { get; set; }

        public DateTime? EstimatedDepartureTime { get; set; }
        public DateTime? EstimatedArrivalTime   { get; set; }

        /// <summary>
        /// Planned duration rounded to whole minutes. Prefers the dispatch's
        /// ETD–ETA window and falls back to the schedule. Null when either
        /// timestamp is missing.
        /// </summary>
        public int? EstimatedDurationMinutes
        {
            get
            {
                // Each end falls back on its own, so an estimated departure can pair with a
                // scheduled arrival.
                DateTime? dep = EstimatedDepartureTime ?? DepartureTime;
                DateTime? arr = EstimatedArrivalTime ?? ArrivalTime;

                if (dep == null || arr == null)
                {
                    return null;
                }

                // Departure at 10:00:00 and arrival at 11:29:40 give 89.67 minutes, which rounds
                // to 90.
                double minutes = (arr.Value - dep.Value).TotalMinutes;
                // A zero or negative span, such as an arrival at or before departure, gives null
                // rather than a duration.
                if (minutes <= 0) return null;

                // Math.Round rounds halves to even here, so 90.5 minutes gives 90 and 91.5 gives
                // 92.
                return (int)Math.Round(minutes);
            }
        }

        public int?           Altitude              { get; set; }
        public string?        Remarks               { get; set; }
        public string?        Route                 { get; set; }
        public string?        CostIndex             { get; set; }
        public DispatchNetwork Network              { get; set; }
        public string?        SimbriefOfpPdf        { get; set; }
        public string?        DepartureGate         { get; set; }
        public string?        DispatchId            { get; set; }
        public int?           Passengers            { get; set; }
        
        public int? Cargo { get; set; }
        public int? HoldLuggagePax { get; set; }
        public SimBriefOptions? SbOptions { get; set; }

        public SimbriefOfp? SimbriefOfp { get; set; }
        public int?        AircraftId           { get; set; }
        public required string AircraftName          { get; set; }
        public required string AircraftRegistration  { get; set; }

        public string? AircraftImage { get; set; }

        /// <summary>
        /// Nullable, so a booking can come without any aircraft state.
        /// </summary>
        public AircraftState? AircraftState { get; set; }

        public double? AircraftOew { get; set; }

        public double? AircraftMzfw { get; set; }

        public double? AircraftPaxWgt { get; set; }

        public double? AircraftBagWgt { get; set; }

        public Sound SoundBoarding   { get; set; }
        public Sound SoundPushback   { get; set; }
        public Sound SoundTaxi       { get; set; }
        public Sound SoundClimb      { get; set; }
        public Sound SoundCruise     { get; set; }
        public Sound SoundDescent    { get; set; }
        public Sound SoundApproach   { get; set; }
        public Sound SoundLanding    { get; set; }
        public Sound SoundDeboarding { get; set; }
    }
}
