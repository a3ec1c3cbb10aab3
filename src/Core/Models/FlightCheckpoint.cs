/*
 * Links a saved FlightStateSnapshot to an airline id and a booking id, and records when it was
 * saved and whether the flight was completed.
 */
using System;

namespace IxlaZa.Core.Models
{
    public class FlightCheckpoint
    {
        public required int AirlineId { get; set; }
        public required int BookingId { get; set; }

        public bool IsCompleted { get; set; }
        public required DateTime SavedAtUtc { get; set; }
        public required FlightStateSnapshot State { get; set; }
    }
}
