/*
 * Describes one logbook flight with nullable summary fields and a list of timestamped log lines
 * held as LogbookLogEntry objects.
 */
using System;
using System.Collections.Generic;

namespace IxlaZa.Core.Models
{
    public class LogbookEntry
    {
        public required int Id { get; set; }

        public string? Callsign { get; set; }
        public string? FlightNumber { get; set; }

        public string? DepartureIcao { get; set; }
        public string? DepartureName { get; set; }

        public string? ArrivalIcao { get; set; }
        public string? ArrivalName { get; set; }

        public string? AircraftName { get; set; }
        public string? AircraftRegistration { get; set; }

        public TimeSpan? FlightTime { get; set; }
        /// <summary>
        /// Stored as an int here, while FlightState keeps its LandingRate as a nullable double.
        /// </summary>
        public int? LandingRate { get; set; }

        public DateTime? SubmittedAt { get; set; }
        public string? Comment { get; set; }
        public string? PirepUrl { get; set; }

        public List<LogbookLogEntry> Log { get; set; } = [];
    }

    public class LogbookLogEntry
    {
        /// <summary>
        /// Keeps the time both as text and as a DateTime; nothing here keeps the two in step.
        /// </summary>
        public required string Timestamp { get; set; }
        public required DateTime TimestampIso { get; set; }
        public required string Message { get; set; }
        public required string Type { get; set; }
    }
}
