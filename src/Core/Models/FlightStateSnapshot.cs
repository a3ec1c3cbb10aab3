/*
 * Plain data copy of a FlightState: FlightState.ToSnapshot writes it, FlightState.FromSnapshot
 * reads it, and FlightCheckpoint stores it as State.
 */
using System;
using System.Collections.Generic;
using IxlaZa.Core.Models.Enums;
using IxlaZa.Core.Models.FlightEvents;

namespace IxlaZa.Core.Models
{
    public class FlightStateSnapshot
    {
        /// <summary>
        /// FromSnapshot hands these two elapsed values to the Restore method of each clock.
        /// </summary>
        public TimeSpan FlightTime { get; set; }
        public TimeSpan FlightProcessingTime { get; set; }

        public bool IsConnectionLost { get; set; } = false;
        public bool IsManualResumeRequired { get; set; } = false;
        public FlightPhase FlightPhase { get; set; }
        public FlightData? CurrentFlightData { get; set; }
        public AircraftInfo? CurrentAircraft { get; set; }

        public double? AircraftGroundOffset { get; set; }
        public string? DepartureStand { get; set; }

        /// <summary>
        /// Recorded events followed by any scheduled events that were still pending when saved; on
        /// restore, all of them are queued as recorded events.
        /// </summary>
        public List<FlightEvent> Events { get; set; } = [];

        public double TotalDistanceNm { get; set; }
        public double? TakeOffRotationMaxPitch { get; set; }
        public double? CurrentMaxTaxiOverspeed { get; set; }
        public bool InhibitTaxiOverspeedOnTaxiIn { get; set; } = false;
        public int? MaxCruiseAltitude { get; set; }
        public int? CurrentCruiseAltitude { get; set; } = null;
        public bool WasInCruiseAlready { get; set; } = false;
        public int? CurrentMaxClimbAltitude { get; set; }
        public int? CurrentMinDescentAltitude { get; set; }
        public TimeSpan? GoAroundStart { get; set; }

        /// <summary>
        /// Stored as two separate values; FromSnapshot rebuilds TouchDownPosition only when both
        /// are non-null.
        /// </summary>
        public double? TouchDownLatitude { get; set; }
        public double? TouchDownLongitude { get; set; }

        public double? LandingTrueBearing { get; set; }
        public double? LandingRate { get; set; }
        public double? LandingGLoad { get; set; }
        public bool IsAirborneAfterTouchdown { get; set; } = false;
        public decimal CurrentSimRate { get; set; } = 1.0M;
        public TimeSpan? BoardingStartedAt { get; set; }
        public TimeSpan? DeboardingStartedAt { get; set; }
        /// <summary>
        /// FromSnapshot also accepts null for this list and the next one, and substitutes an empty
        /// list.
        /// </summary>
        public List<LandingTouchdown> Touchdowns { get; set; } = [];
        public List<ApproachSample> ApproachSamples { get; set; } = [];
    }
}
