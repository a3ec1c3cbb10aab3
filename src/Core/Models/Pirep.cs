/*
 * Bundles the data for a flight report: the airline, the booking and the flight events, plus an
 * optional comment and flight distance and the touchdown and approach samples.
 */
using System.Collections.Generic;
using IxlaZa.Core.Models.FlightEvents;

namespace IxlaZa.Core.Models
{
    public class Pirep
    {
        public required Airline Airline { get; set; }
        public required Booking Booking { get; set; }
        public required List<FlightEvent> FlightEvents { get; set; }
        public string Comment { get; set; } = string.Empty;
        public double? FlightDistanceNm { get; set; }
        public List<LandingTouchdown> Touchdowns { get; set; } = [];
        public List<ApproachSample> ApproachSamples { get; set; } = [];
    }
}
