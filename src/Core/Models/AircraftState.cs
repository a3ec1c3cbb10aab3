/*
 * Holds the last known state of an airframe: where it is parked, what it carries, its totals and
 * its last flight. Every value is nullable, so each may be unknown. Read-only properties turn
 * these into display strings or a flag. LocationLabel is null whenever the ICAO is empty, even if
 * a stand is set. AirframeHoursLabel divides minutes into hours, so 125 minutes gives "2:05".
 */
using System;

namespace IxlaZa.Core.Models
{
    public class AircraftState
    {
        public string?   Status                 { get; set; }
        public int?      AirportId              { get; set; }
        public string?   AirportIcao            { get; set; }
        public string?   StandName              { get; set; }
        public int?      FuelKg                 { get; set; }
        public int?      PayloadKg              { get; set; }
        public int?      Passengers             { get; set; }
        public int?      CargoKg                { get; set; }
        public int?      TotalFlightMinutes     { get; set; }
        public int?      TotalCycles            { get; set; }
        public string?   LastFlightDepartureIcao { get; set; }
        public string?   LastFlightArrivalIcao   { get; set; }
        public DateTime? LastStateAt            { get; set; }

        /// <summary>ICAO + stand, or just the ICAO when no stand is set.</summary>
        public string? LocationLabel =>
            string.IsNullOrEmpty(AirportIcao)
                ? null
                : string.IsNullOrWhiteSpace(StandName)
                    ? AirportIcao
                    : $"{AirportIcao} — Stand {StandName}";

        /// <summary>
        /// Null unless both ends are non-blank, so departure AAAA and arrival BBBB give "AAAA →
        /// BBBB".
        /// </summary>
        public string? LastFlightLabel =>
            string.IsNullOrWhiteSpace(LastFlightDepartureIcao) || string.IsNullOrWhiteSpace(LastFlightArrivalIcao)
                ? null
                : $"{LastFlightDepartureIcao} → {LastFlightArrivalIcao}";

        /// <summary>Aircraft total hours in HH:mm, or null when unknown.</summary>
        public string? AirframeHoursLabel =>
            TotalFlightMinutes is null or 0
                ? null
                : $"{TotalFlightMinutes / 60}:{TotalFlightMinutes % 60:D2}";

        /// <summary>
        /// True only when FuelKg has a value above zero; null and zero both give false.
        /// </summary>
        public bool HasLeftoverFuel => FuelKg is > 0;
    }
}
