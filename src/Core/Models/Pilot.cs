/*
 * Pilot profile that ties totals and a membership date to a Rank, an optional honorary Rank, an
 * Airline, a Booking and a list of Alert items. Every member except HonoraryRank must be set at
 * construction.
 */
using System;
using System.Collections.Generic;

namespace IxlaZa.Core.Models
{
    public class Pilot
    {
        public required int Id { get; set; }
        public required string Username { get; set; }
        public required int PirepCount { get; set; }
        public required TimeSpan TotalTime { get; set; }
        public required int TotalPoints { get; set; }
        public required DateTime MemberSince { get; set; }
        public required Rank Rank { get; set; }
        public Rank? HonoraryRank { get; set; }
        public required Airline Airline { get; set; }
        public required Booking Booking { get; set; }
        public required List<Alert> Alerts { get; set; }
    }
}
