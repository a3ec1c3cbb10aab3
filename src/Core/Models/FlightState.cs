/*
 * Holds the live, mutable state of one tracked flight: its phase, aircraft and flight data,
 * landing and approach records, recorded flight events and two elapsed-time clocks. A small
 * scheduler lets callers queue a ScheduledEventType to fire after a delay on the processing clock.
 * Callers poll GetEvent to pull out entries that are due, and scheduling the same type again
 * replaces the earlier entry. ToSnapshot and FromSnapshot convert the state to and from the
 * FlightStateSnapshot that FlightCheckpoint stores. Only some of the properties make the round
 * trip, and pending scheduled events come back as ordinary recorded events.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using IxlaZa.Core.Helpers;
using IxlaZa.Core.Models.Enums;
using IxlaZa.Core.Models.FlightEvents;

namespace IxlaZa.Core.Models
{
    public class FlightState
    {
        /// <summary>
        /// Set to true only by InitializeProcessingTime or FromSnapshot; nothing in this class sets
        /// it back to false.
        /// </summary>
        public bool IsInitialized { get; private set; } = false;
        public bool IsConnectionLost { get; set; } = false;
        public bool IsManualResumeRequired { get; set; } = false;

        /// <summary>
        /// Clock the scheduler runs on: AddEvent adds its Elapsed to each delay, and GetEvent
        /// compares trigger times against it. It is kept apart from flightTime, so the two clocks
        /// can be started, stopped and reset separately.
        /// </summary>
        private readonly ElapsedTimeTracker flightProcessingTime;
        /// <summary>
        /// Min-heap of scheduled elements, keyed by absolute trigger time on flightProcessingTime.
        /// It can still hold entries that were replaced; GetEvent throws those away once they come
        /// due.
        /// </summary>
        private readonly PriorityQueue<PriorityQueueElement, TimeSpan> flightProcessingEvents;

        /// <summary>
        /// Second clock, exposed as FlightTime and saved in snapshots; the scheduler does not use
        /// it.
        /// </summary>
        private readonly ElapsedTimeTracker flightTime;

        /// <summary>
        /// Maps each event type to the element most recently scheduled for it. A heap entry counts
        /// only while it is the value stored here, so adding a type again cancels the older entry
        /// without taking it out of the heap. ToSnapshot also reads pending events from this map.
        /// </summary>
        private readonly Dictionary<ScheduledEventType, PriorityQueueElement> validElementLookup;

        /// <summary>
        /// Ten-minute sliding window created in the constructor. Neither this window nor
        /// IndicatedAltitudeStatistics is stored in snapshots, so both start empty after
        /// FromSnapshot.
        /// </summary>
        public SlidingWindowFlightData FlightData { get; }

        public FlightPhase FlightPhase { get; set; } = FlightPhase.OnBlocks;

        public FlightData? CurrentFlightData { get; set; }
        public AircraftInfo? CurrentAircraft { get; set; }

        // Offset in feet between ground truth and true offset for the given aircraft to put main gear axle on the ground (gear extended)
        public double? AircraftGroundOffset { get; set; } = null;
        public string? DepartureStand { get; set; }

        /// <summary>
        /// Thread-safe queue of recorded events. ToSnapshot copies it, and FromSnapshot refills it,
        /// including any scheduled events that were still pending when the snapshot was taken.
        /// </summary>
        public ConcurrentQueue<FlightEvent> Events { get; } = [];

        // Distance tracking
        public double? DistanceFromDeparture { get; set; }
        /// <summary>
        /// DistanceFromDeparture, DistanceToDestination and TimeToDestination are not saved in
        /// snapshots; of the distance values, only TotalDistanceNm is restored.
        /// </summary>
        public double? DistanceToDestination { get; set; }
        public TimeSpan? TimeToDestination { get; set; }
        public double TotalDistanceNm { get; set; }

        // Rotation pitch
        public double? TakeOffRotationMaxPitch { get; set; } = null;

        public double? CurrentMaxTaxiOverspeed { get; set; }

        /// <summary>
        /// These four maxima are not copied into FlightStateSnapshot, so they are null again after
        /// FromSnapshot, unlike CurrentMaxTaxiOverspeed.
        /// </summary>
        public double? CurrentMaxThrottlePct { get; set; }
        public double? CurrentMaxBankAngleDeg { get; set; }
        public double? CurrentMaxReverseThrustPct { get; set; }
        public double? CurrentMaxSpeedbrakePct { get; set; }

        public bool InhibitTaxiOverspeedOnTaxiIn { get; set; } = false;

        // Track max cruise altitude
        public int? MaxCruiseAltitude { get; set; }

        public int? CurrentCruiseAltitude { get; set; } = null;

        public bool WasInCruiseAlready { get; set; } = false;

        public int? CurrentMaxClimbAltitude { get; set; }
        public int? CurrentMinDescentAltitude { get; set; }

        // Track go around state and timing
        public TimeSpan? GoAroundStart { get; set; }

        // Touchdown tracking
        public (double Latitude, double Longitude)? TouchDownPosition { get; set; } = null;
        public double? LandingTrueBearing { get; set; } = null;
        public double? LandingRate { get; set; }
        public double? LandingGLoad { get; set; }
        public bool IsAirborneAfterTouchdown { get; set; } = false;
        /// <summary>
        /// ToSnapshot copies this list, while FromSnapshot takes the snapshot's own list object, or
        /// a new empty list when it is null. The LandingTouchdown objects are shared in both
        /// directions.
        /// </summary>
        public List<LandingTouchdown> Touchdowns { get; private set; } = new();

        public decimal CurrentSimRate { get; set; } = 1.0M;
        public SlidingWindowStatistics IndicatedAltitudeStatistics { get; }

        // Sim-time (elapsed via flightProcessingTime) at which the current boarding / deboarding
        // phase began. Null when not in that phase.
        public TimeSpan? BoardingStartedAt { get; set; }
        public TimeSpan? DeboardingStartedAt { get; set; }

        // Latest sample timestamp (UTC) at which approach snapshots were taken in InApproach.
        public DateTime? LastApproachSampleUtc { get; set; }
        /// <summary>
        /// Goes through the snapshot round trip the same way as Touchdowns. LastApproachSampleUtc
        /// above is not saved, so it is null after a restore.
        /// </summary>
        public List<ApproachSample> ApproachSamples { get; private set; } = new();

        /// <summary>
        /// Both clocks use the same TimeProvider but are separate trackers, and both sliding
        /// windows span ten minutes.
        /// </summary>
        public FlightState(TimeProvider timeProvider)
        {
            flightProcessingTime = new ElapsedTimeTracker(timeProvider);
            flightProcessingEvents = new();
            flightTime = new ElapsedTimeTracker(timeProvider);
            validElementLookup = new();
            FlightData = new SlidingWindowFlightData(TimeSpan.FromMinutes(10));
            IndicatedAltitudeStatistics = new SlidingWindowStatistics(TimeSpan.FromMinutes(10));
        }

        public void AddEvent(ScheduledEventType eventType, TimeSpan triggerTime)
        {
            // The cast selects the list overload; a bare null would be ambiguous between the
            // FlightEvent? and List<FlightEvent>? overloads.
            AddEvent(eventType, (List<FlightEvent>?)null, triggerTime);
        }

        public void AddEvent(ScheduledEventType eventType, FlightEvent? flightEvent, TimeSpan triggerTime)
        {
            // Wraps a single event in a one-element list; a null event becomes a null list, not an
            // empty one.
            AddEvent(eventType, flightEvent is not null ? [flightEvent] : null, triggerTime);
        }

        /// <summary>
        /// triggerTime is a delay from the current processing time, not an absolute time: at
        /// Elapsed 30s, a 10s delay is queued at 40s.
        /// </summary>
        public void AddEvent(ScheduledEventType eventType, List<FlightEvent>? flightEvents, TimeSpan triggerTime)
        {
            var element = new PriorityQueueElement { EventType = eventType, FlightEvents = flightEvents };
            // Overwriting the map entry is what cancels an earlier scheduling of the same type;
            // the old element stays in the heap until GetEvent discards it.
            validElementLookup[eventType] = element;
            flightProcessingEvents.Enqueue(element, flightProcessingTime.Elapsed + triggerTime);
        }

        /// <summary>
        /// Returns the next event that is due and still current, or null when nothing is due.
        /// Example: AddEvent(X, 5s) at Elapsed 0 and then AddEvent(X, 10s) at Elapsed 2s queue
        /// entries at 5s and 12s, with the map pointing at the second. A call at 6s removes and
        /// drops the first, then sees that 12s has not passed and returns null. A call at 13s
        /// returns the second and clears its map entry.
        /// </summary>
        public (ScheduledEventType evt, List<FlightEvent>? flightEvents)? GetEvent()
        {
            while (flightProcessingEvents.TryPeek(out _, out TimeSpan triggerTime))
            {
                // An entry is due only once Elapsed is strictly past its trigger time. The heap is
                // ordered, so no later entry is due either.
                if (triggerTime >= flightProcessingTime.Elapsed)
                {
                    return null;
                }

                var dequeued = flightProcessingEvents.Dequeue();

                // Validity is decided by reference equality, not by type alone. A replaced element
                // of the same type is dropped, and the loop goes on to the next entry.
                if (validElementLookup.TryGetValue(dequeued.EventType, out var current) && ReferenceEquals(current, dequeued))
                {
                    // Removing the map entry means each scheduled element is returned at most once
                    // and is left out of later snapshots.
                    validElementLookup.Remove(dequeued.EventType);
                    return (dequeued.EventType, dequeued.FlightEvents);
                }
            }

            return null;
        }

        /// <summary>
        /// true calls Restart and false calls Reset on the flight-time tracker; unlike
        /// InitializeProcessingTime, this does not change IsInitialized.
        /// </summary>
        public void InitializeFlightTime(bool isRunning)
        {
            if (isRunning)
            {
                flightTime.Restart();
            }
            else
            {
                flightTime.Reset();
            }
        }
        public void StartFlightTime()
        {
            flightTime.Start();
        }

        public void StopFlightTime()
        {
            flightTime.Stop();
        }

        public void InitializeProcessingTime(bool isRunning)
        {
            if (isRunning)
            {
                flightProcessingTime.Restart();
            }
            else
            {
                flightProcessingTime.Reset();
            }

            // Runs on both branches, so any call marks the state as initialized.
            IsInitialized = true;
        }
        public void StartProcessingTime()
        {
            flightProcessingTime.Start();
        }

        public void StopProcessingTime()
        {
            flightProcessingTime.Stop();
        }

        public TimeSpan FlightProcessingTime => flightProcessingTime.Elapsed;
        public TimeSpan FlightTime => flightTime.Elapsed;

        public bool IsFlightProcessingTimeRunning => flightProcessingTime.IsRunning;
        public bool IsFlightTimeRunning => flightTime.IsRunning;

        /// <summary>
        /// Pending scheduled events are flattened out of the map and appended after the recorded
        /// events. Their event types and trigger times are not kept, so FromSnapshot treats them as
        /// events already recorded. An element scheduled without flight events adds nothing. ToList
        /// gives the snapshot its own lists, so later changes to this state do not alter them.
        /// </summary>
        public FlightStateSnapshot ToSnapshot()
        {
            var scheduledEvents = validElementLookup.Values
                .ToList()
                .SelectMany(e => e.FlightEvents ?? [])
                .ToList();
            return new FlightStateSnapshot
            {
                Events = Events.ToList().Concat(scheduledEvents).ToList(),
                FlightTime = FlightTime,
                FlightProcessingTime = FlightProcessingTime,
                IsConnectionLost = IsConnectionLost,
                IsManualResumeRequired = IsManualResumeRequired,
                FlightPhase = FlightPhase,
                CurrentFlightData = CurrentFlightData,
                CurrentAircraft = CurrentAircraft,
                AircraftGroundOffset = AircraftGroundOffset,
                DepartureStand = DepartureStand,
                TotalDistanceNm = TotalDistanceNm,
                TakeOffRotationMaxPitch = TakeOffRotationMaxPitch,
                CurrentMaxTaxiOverspeed = CurrentMaxTaxiOverspeed,
                InhibitTaxiOverspeedOnTaxiIn = InhibitTaxiOverspeedOnTaxiIn,
                MaxCruiseAltitude = MaxCruiseAltitude,
                CurrentCruiseAltitude = CurrentCruiseAltitude,
                WasInCruiseAlready = WasInCruiseAlready,
                CurrentMaxClimbAltitude = CurrentMaxClimbAltitude,
                CurrentMinDescentAltitude = CurrentMinDescentAltitude,
                GoAroundStart = GoAroundStart,
                TouchDownLatitude = TouchDownPosition?.Latitude,
                TouchDownLongitude = TouchDownPosition?.Longitude,
                LandingTrueBearing = LandingTrueBearing,
                LandingRate = LandingRate,
                LandingGLoad = LandingGLoad,
                IsAirborneAfterTouchdown = IsAirborneAfterTouchdown,
                CurrentSimRate = CurrentSimRate,
                BoardingStartedAt = BoardingStartedAt,
                DeboardingStartedAt = DeboardingStartedAt,
                Touchdowns = Touchdowns.ToList(),
                ApproachSamples = ApproachSamples.ToList(),
            };
        }

        /// <summary>
        /// Rebuilds a state on new clocks that are restored to the saved elapsed values. The
        /// scheduler heap starts empty, and every saved event goes straight into Events. The object
        /// initializer can set IsInitialized because it runs inside the class. TouchDownPosition is
        /// rebuilt only when both latitude and longitude were saved.
        /// </summary>
        public static FlightState FromSnapshot(FlightStateSnapshot snapshot, TimeProvider timeProvider)
        {
            var state = new FlightState(timeProvider)
            {
                IsInitialized = true,
                IsConnectionLost = snapshot.IsConnectionLost,
                IsManualResumeRequired = snapshot.IsManualResumeRequired,
                FlightPhase = snapshot.FlightPhase,
                CurrentFlightData = snapshot.CurrentFlightData,
                CurrentAircraft = snapshot.CurrentAircraft,
                AircraftGroundOffset = snapshot.AircraftGroundOffset,
                DepartureStand = snapshot.DepartureStand,
                TotalDistanceNm = snapshot.TotalDistanceNm,
                TakeOffRotationMaxPitch = snapshot.TakeOffRotationMaxPitch,
                CurrentMaxTaxiOverspeed = snapshot.CurrentMaxTaxiOverspeed,
                InhibitTaxiOverspeedOnTaxiIn = snapshot.InhibitTaxiOverspeedOnTaxiIn,
                MaxCruiseAltitude = snapshot.MaxCruiseAltitude,
                CurrentCruiseAltitude = snapshot.CurrentCruiseAltitude,
                WasInCruiseAlready = snapshot.WasInCruiseAlready,
                CurrentMaxClimbAltitude = snapshot.CurrentMaxClimbAltitude,
                CurrentMinDescentAltitude = snapshot.CurrentMinDescentAltitude,
                GoAroundStart = snapshot.GoAroundStart,
                TouchDownPosition = snapshot.TouchDownLatitude.HasValue && snapshot.TouchDownLongitude.HasValue
                    ? (snapshot.TouchDownLatitude.Value, snapshot.TouchDownLongitude.Value)
                    : null,
                LandingTrueBearing = snapshot.LandingTrueBearing,
                LandingRate = snapshot.LandingRate,
                LandingGLoad = snapshot.LandingGLoad,
                IsAirborneAfterTouchdown = snapshot.IsAirborneAfterTouchdown,
                CurrentSimRate = snapshot.CurrentSimRate,
                BoardingStartedAt = snapshot.BoardingStartedAt,
                DeboardingStartedAt = snapshot.DeboardingStartedAt,
                Touchdowns = snapshot.Touchdowns ?? [],
                ApproachSamples = snapshot.ApproachSamples ?? [],
            };

            // Restore runs after construction, so any later AddEvent delays count from the saved
            // processing time.
            state.flightTime.Restore(snapshot.FlightTime);
            state.flightProcessingTime.Restore(snapshot.FlightProcessingTime);

            foreach (var eventItem in snapshot.Events)
            {
                // A departure parking event with an empty Stand is given Unknown. The snapshot's
                // own event object is changed in place, and a null Stand is left as it is.
                if (eventItem is DepartureParkingFlightEvent departureParking && departureParking.Stand == "")
                {
                    departureParking.Stand = "Unknown";
                }
                state.Events.Enqueue(eventItem);
            }

            return state;
        }

        /// <summary>
        /// GetEvent compares these objects by reference, so each AddEvent call must create its own
        /// instance; only the FlightEvents lists ever leave the class.
        /// </summary>
        private sealed class PriorityQueueElement
        {
            public required ScheduledEventType EventType { get; init; }
            public List<FlightEvent>? FlightEvents { get; init; }
        }
    }
}
