/*
 * Turns each simulator telemetry sample into flight-phase changes and flight events stored on a
 * FlightState. ProcessNewData updates the processing and flight clocks, drains due scheduled
 * events, appends the sample to the history, runs detectors that compare it with the previous
 * sample in CurrentFlightData, and, unless paused or slewing, runs the phase transitions in a
 * fixed order. Stand and airport lookups run unawaited and drop their results into a concurrent
 * dictionary, which the DepartureParking, TaxiIn and Shutdown scheduled events poll every 0.5 s.
 * All per-flight state lives on FlightState; the service keeps only its collaborators and the
 * pending lookup results.
 */
namespace IxlaZa.Core.Services
{
    using Models;
    using Models.Enums;
    using Models.FlightEvents;
    using Helpers;
    using Logging;
    using log4net;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Threading.Tasks;

    /// <summary>
    ///     Service for processing flight data.
    /// </summary>
    public class FlightDataProcessingService : IFlightDataProcessingService
    {
        /// <summary>
        /// One logger for the class; the "Flight Phase:" Info lines written through it trace each
        /// state-machine transition, and the Debug lines record how each location lookup was
        /// resolved.
        /// </summary>
        private static readonly ILog Log = AppLogger.For<FlightDataProcessingService>();

        /// <summary>
        /// Every event timestamp, every history entry and the approach-trace throttle take their
        /// UTC time from this service, so a single clock governs all of them.
        /// </summary>
        private ITimeService timeService;
        private IVersionService versionService;
        private IAddonService addonService;
        /// <summary>
        /// Used only by FetchLocationAsync to resolve the nearest airport and stand for the
        /// departure, landing and shutdown lookups.
        /// </summary>
        private ILocationService locationService;
        /// <summary>
        /// Latest lookup result per scheduled event type. A missing key means the lookup is still
        /// running; a key holding null means it ended without a stand, for example after every
        /// retry failed. HandleScheduledEvent takes the entry out with TryRemove, so each result is
        /// used once. It is a concurrent dictionary because FetchLocationAsync writes to it from an
        /// async continuation that runs beside ProcessNewData.
        /// </summary>
        private readonly ConcurrentDictionary<ScheduledEventType, NearestAirportStand?> nearestAirportStandResponses;
        /// <summary>
        /// Upper bound on ApproachSamples. Because RecordApproachSample keeps at most one sample
        /// per second, 1200 entries cover about the last 20 minutes; older entries are dropped from
        /// the front.
        /// </summary>
        private const int MaxApproachSamples = 1200;
        /// <summary>
        /// Height in feet above ground, after the ground offset correction, below which Descent,
        /// Approach and FinalApproach samples enter the approach trace. Landing samples are
        /// recorded at any height.
        /// </summary>
        private const double ApproachTraceStartAglFt = 3500;

        /// <summary>
        /// Only stores the collaborators and creates the empty lookup dictionary; no flight state
        /// is touched until ProcessNewData is called.
        /// </summary>
        public FlightDataProcessingService(ITimeService timeService, IVersionService versionService, IAddonService addonService, ILocationService locationService)
        {
            this.timeService = timeService;
            this.versionService = versionService;
            this.addonService = addonService;
            this.locationService = locationService;
            this.nearestAirportStandResponses = new ConcurrentDictionary<ScheduledEventType, NearestAirportStand?>();
        }

        /// <summary>
        ///     Process new telemetry data.
        /// </summary>
        /// <param name="flightState">Current flight state.</param>
        /// <param name="booking">The booking.</param>
        /// <param name="flightData">New flight data from simulator.</param>
        /// <exception cref="ArgumentOutOfRangeException">When an unknown schedule event is encountered.</exception>
        public void ProcessNewData(FlightState flightState, Booking? booking, FlightData? flightData)
        {
            // Runs first so FlightTime and FlightProcessingTime are started or stopped for this
            // sample before any event is timestamped and before the sample is stored under the
            // current flight time.
            this.DetectTimerChange(flightState, flightData);

            // Drains every scheduled event FlightState hands out. Location handlers still waiting
            // for a result put their event back with a 0.5 s delay. All handlers run before this
            // sample is added, so the touchdown and bounce G-load handlers see the history as it
            // stood up to the previous sample.
            while (flightState.GetEvent() is { } scheduledEvent)
            {
                // Logs both clocks so a scheduled event can be matched against the processing time
                // and flight time at which it fired.
                Log.Debug($"Processing event {scheduledEvent.evt} ({flightState.FlightProcessingTime}/{flightState.FlightTime})");
                this.HandleScheduledEvent(scheduledEvent, flightState);
            }

            // One timestamp is shared by the history entry and the altitude statistics for this
            // sample.
            var now = this.timeService.GetDateTimeNowUtc();
            var flightTime = flightState.FlightTime;
            // The sample is stored under the current flight time and wall-clock UTC time; it is
            // already in the history when the detectors and transitions below query it.
            flightState.FlightData.Add(flightTime, now, flightData);

            // Altitude statistics only take airborne samples above 200 ft by the raw
            // AltitudeAboveGround, so taxi and the first seconds after liftoff do not enter the
            // min, max and median used by cruise detection. A null sample fails this pattern and
            // is skipped.
            if (flightData is { IsOnGround: false, AltitudeAboveGround: > 200 })
            {
                // These statistics feed IsCruiseStableSince; they are cleared at pushback together
                // with the sample history.
                flightState.IndicatedAltitudeStatistics.Add(flightTime, now,  flightData.AltitudeIndicated);
            }

            if (booking != null && flightData != null)
            {
                // Both distances are great-circle values from the current position, in nautical
                // miles, the unit that the ×1852 and ×6076.1 conversions in ChangeStateTaxiIn rely
                // on.
                flightState.DistanceFromDeparture = GreatCircleCalculator.GetDistance(flightData.Latitude, flightData.Longitude, booking.Departure.Latitude, booking.Departure.Longitude);
                flightState.DistanceToDestination = GreatCircleCalculator.GetDistance(flightData.Latitude, flightData.Longitude, booking.Arrival.Latitude, booking.Arrival.Longitude);
                // GetTime returns zero for a stopped aircraft or for a quotient of 1000 or more,
                // so the estimate is only non-zero while moving at a useful speed.
                flightState.TimeToDestination = GetTime((double)flightState.DistanceToDestination, flightData.GroundSpeed);

                // Adds the leg from the previous sample to this one. On the first sample there is
                // no previous position, so nothing is added. This step sits outside the pause
                // check, so movement while paused or slewing is added as well.
                if (flightState.CurrentFlightData != null)
                {
                    // Example: two samples 0.2 nm apart add 0.2 to TotalDistanceNm.
                    var distance = GreatCircleCalculator.GetDistance(flightState.CurrentFlightData.Latitude, flightState.CurrentFlightData.Longitude, flightData.Latitude, flightData.Longitude);
                    flightState.TotalDistanceNm += distance;
                }
            }

            // Updated before the detectors because GetAltitudeAboveGround, used by the gear,
            // flaps, autopilot and autothrottle events, subtracts this offset.
            DetectAircraftGroundOffset(flightState, flightData);
            // Runs before DetectFlaps so the flap detent check reads the addon of the aircraft
            // reported in this sample.
            this.DetectAircraftChange(flightState, flightData);
            // Starts the departure stand lookup on the first boarding sample that has a booking;
            // later samples see the placeholder stand and skip it.
            this.DetectDepartureStand(flightState, booking, flightData);
            // The detectors below compare this sample with CurrentFlightData, which still holds
            // the previous sample until the last line of this method. Most of them do nothing
            // before pushback or after arrival at the gate.
            this.DetectFuelIncrease(flightState, flightData);
            this.DetectSlewMode(flightState, flightData);
            this.DetectPause(flightState, flightData);
            this.DetectEngineOnOff(flightState, flightData);
            this.DetectTaxiOverspeed(flightState, flightData);
            this.DetectThrottlePeak(flightState, flightData);
            this.DetectBankAnglePeak(flightState, flightData);
            this.DetectReverseThrustPeak(flightState, flightData);
            this.DetectSpeedbrakePeak(flightState, flightData);
            this.DetectAutopilot(flightState, flightData);
            this.DetectAutothrottle(flightState, flightData);
            this.DetectApu(flightState, flightData);
            this.DetectGear(flightState, flightData);
            this.DetectFlaps(flightState, flightData);
            this.DetectLights(flightState, flightData);
            this.DetectDoors(flightState, flightData);
            this.DetectSimulationRateChange(flightState, flightData);

            // Phase transitions and the approach trace are skipped while paused or in slew mode,
            // and for a null sample; the detectors above have already run for it.
            if (flightData is { IsPaused: false, IsSlewMode: false })
            {
                // The transitions run in flight order and each checks the phase left by the ones
                // before it, so one sample can pass through several phases: a boarding sample at
                // 10 kt first triggers Pushback (1.5 kt) and then TaxiOut (7 kt).
                this.ChangeStateCockpitPreparation(flightState, booking, flightData);
                this.ChangeStateCrashed(flightState, flightData);

                // Pushback and TaxiOut both start from Boarding; the pushback step closes boarding
                // first, so a direct move to TaxiOut only closes it when Pushback did not fire.
                this.ChangeStatePushback(flightState, flightData);
                this.ChangeStateTaxiOut(flightState, flightData);

                // Takeoff needs 45 kt and a rejected takeoff needs under 40 kt, so both can never
                // fire on the same sample.
                this.ChangeStateTakeoff(flightState, flightData);
                this.ChangeStateRejectedTakeoff(flightState, flightData);

                // Climb, Cruise and Descent each test the phase the others may have just set, so
                // their reference altitudes are handed over in this order.
                this.ChangeStateClimb(flightState, flightData);
                this.ChangeStateCruise(flightState, booking, flightData);
                this.ChangeStateDescent(flightState, flightData);

                this.ChangeStateApproach(flightState, booking, flightData);

                // FinalApproach runs after Approach, so a Descent sample below 2,500 ft AGL with
                // flaps out enters Approach and then FinalApproach in one pass.
                this.ChangeStateFinalApproach(flightState, flightData);
                // Landing runs before GoAround; when a go-around fires on the same sample it
                // clears the touchdown data and any bounce flag that the landing step has just
                // recorded.
                this.ChangeStateLanding(flightState, flightData);
                this.ChangeStateGoAround(flightState, flightData);

                // TaxiIn and Shutdown need the booking for their location lookups; without one the
                // aircraft stays in Landing or TaxiIn.
                this.ChangeStateTaxiIn(flightState, booking, flightData);
                this.ChangeStateShutdown(flightState, booking, flightData);

                // Recorded after the transitions so the sample is judged by the phase it has just
                // entered; a go-around on this sample has already cleared the trace, and GoAround
                // itself is not recorded.
                this.RecordApproachSample(flightState, flightData);
            }

            // Becomes the previous sample for the next call. It is set even while paused, so the
            // detectors always compare consecutive samples.
            flightState.CurrentFlightData = flightData;
        }

        /// <summary>
        ///     Throttled (~1 Hz) capture of descent/approach telemetry. Bounded by <c>MaxApproachSamples</c>.
        /// </summary>
        private void RecordApproachSample(FlightState flightState, FlightData flightData)
        {
            // Records only in Descent, Approach or FinalApproach at or below 3,500 ft corrected
            // AGL, or in Landing at any height. Example: Descent at 4,000 ft AGL returns here; the
            // same phase at 3,400 ft is recorded.
            if (!(flightState.FlightPhase is FlightPhase.Descent or FlightPhase.Approach or FlightPhase.FinalApproach
                  && GetAltitudeAboveGround(flightState, flightData) <= ApproachTraceStartAglFt)
                && flightState.FlightPhase != FlightPhase.Landing)
            {
                return;
            }

            var now = this.timeService.GetDateTimeNowUtc();
            // Throttles to one sample per second of wall-clock time: a sample 0.6 s after the last
            // recorded one is skipped. After a reset the stamp is null and the next qualifying
            // sample is taken.
            if (flightState.LastApproachSampleUtc.HasValue && (now - flightState.LastApproachSampleUtc.Value).TotalSeconds < 1)
            {
                return;
            }

            // Drops the oldest entry before adding, so the list never exceeds MaxApproachSamples
            // and keeps the most recent part of a long approach.
            if (flightState.ApproachSamples.Count >= MaxApproachSamples)
            {
                flightState.ApproachSamples.RemoveAt(0);
            }

            // Each sample stores the corrected AGL next to the MSL altitude, together with
            // attitude, speeds, configuration and wind at that moment.
            flightState.ApproachSamples.Add(new ApproachSample
            {
                TimestampUtc = now,
                Latitude = flightData.Latitude,
                Longitude = flightData.Longitude,
                AltitudeMsl = flightData.Altitude,
                AltitudeAgl = GetAltitudeAboveGround(flightState, flightData),
                IndicatedAirspeed = flightData.IndicatedAirspeed,
                GroundSpeed = flightData.GroundSpeed,
                VerticalSpeed = flightData.VerticalSpeed,
                TrueHeading = flightData.HeadingTrue,
                Pitch = flightData.Pitch,
                Roll = flightData.Roll,
                Flaps = flightData.Flaps,
                IsGearDown = flightData.IsGearDown,
                IsOnGround = flightData.IsOnGround,
                WindDirection = flightData.WindDirection,
                WindSpeed = flightData.WindSpeed,
            });
            // Stamped only after a sample is added; skipped samples do not move the throttle
            // window.
            flightState.LastApproachSampleUtc = now;
        }

        /// <summary>
        /// Appends one ground contact to Touchdowns. The vertical speed is passed in because the
        /// first contact uses VerticalSpeedTouchdown while bounces use the live VerticalSpeed.
        /// GForce starts as this sample's acceleration and is later replaced by the LandingGLoad or
        /// BounceGLoad handler once more samples are in the history.
        /// </summary>
        private void RecordTouchdown(FlightState flightState, FlightData flightData, double verticalSpeed)
        {
            flightState.Touchdowns.Add(new LandingTouchdown
            {
                TimestampUtc = this.timeService.GetDateTimeNowUtc(),
                Latitude = flightData.Latitude,
                Longitude = flightData.Longitude,
                TrueHeading = flightData.HeadingTrue,
                GroundSpeed = flightData.GroundSpeed,
                IndicatedAirspeed = flightData.IndicatedAirspeed,
                VerticalSpeed = verticalSpeed,
                GForce = flightData.VerticalAcceleration,
                Pitch = flightData.Pitch,
                Roll = flightData.Roll,
                WindDirection = flightData.WindDirection,
                WindSpeed = flightData.WindSpeed,
            });
        }

        /// <summary>
        /// Runs one due scheduled event. DepartureParking, TaxiIn and Shutdown proceed only once
        /// FetchLocationAsync has stored a result for them; otherwise they re-schedule themselves
        /// with the same events 0.5 s later. Flaps and TaxiOverspeed pass their single event
        /// through, and the two G-load types complete theirs from the history before enqueuing it.
        /// </summary>
        private void HandleScheduledEvent((ScheduledEventType evt, List<FlightEvent>? flightEvents) scheduledEvent, FlightState flightState)
        {
            switch (scheduledEvent.evt)
            {
                // The braces give this case its own scope for the flightEvent pattern variable,
                // which the Shutdown case declares again.
                case ScheduledEventType.DepartureParking:
                {
                    // TryRemove succeeds both for a real result and for the null stored after
                    // failed retries, so the event is released either way and the result is
                    // consumed.
                    if (this.nearestAirportStandResponses.TryRemove(ScheduledEventType.DepartureParking, out var nearestAirportStand))
                    {
                        // Replaces the "unknown" placeholder set by DetectDepartureStand; a failed
                        // lookup or a missing name leaves an empty string, which still keeps
                        // CanDetectDepartureStand false.
                        flightState.DepartureStand = nearestAirportStand?.StandName ?? string.Empty;

                        // The departure event was created with an empty stand and is filled here;
                        // each branch below sets Stand and enqueues it, using "Unknown" for no
                        // response, no airport match or no stand name.
                        if (scheduledEvent.flightEvents is { Count: 1 } && scheduledEvent.flightEvents[0] is DepartureParkingFlightEvent flightEvent)
                        {
                            if (nearestAirportStand == null)
                            {
                                Log.Warn("No response from location endpoint; using Unknown stand");
                                flightEvent.Stand = "Unknown";
                                flightState.Events.Enqueue(flightEvent);
                            }
                            else if (HasAirportMatch(nearestAirportStand))
                            {
                                // Records which airport source matched and the ids returned, so a
                                // stand result can be traced from the log.
                                Log.Debug($"Departure location resolved source={GetAirportSource(nearestAirportStand)} world={nearestAirportStand.WorldAirportId} airport={nearestAirportStand.AirportId} stand={nearestAirportStand.StandName} icao={nearestAirportStand.AirportIcao} iata={nearestAirportStand.AirportIata}");
                                if (nearestAirportStand.StandName == null)
                                {
                                    Log.Info("Stand name is null; using Unknown stand");
                                    flightEvent.Stand = "Unknown";
                                    flightState.Events.Enqueue(flightEvent);
                                }
                                else
                                {
                                    flightEvent.Stand = nearestAirportStand.StandName;
                                    flightState.Events.Enqueue(flightEvent);
                                }
                            }
                            else
                            {
                                // A response without a world or regular airport id is treated like
                                // a missing stand.
                                Log.Info("No airport found at departure position (world or regular); using Unknown stand");
                                flightEvent.Stand = "Unknown";
                                flightState.Events.Enqueue(flightEvent);
                            }
                        }
                        else
                        {
                            // A list that is not exactly one DepartureParkingFlightEvent is
                            // dropped with a warning; the lookup result has still been consumed.
                            Log.Warn("Incorrect flight event");
                        }
                    }
                    else
                    {
                        // Lookup still running: the same event list is put back 0.5 s later. The
                        // wait ends when FetchLocationAsync stores a result or its null marker
                        // after the last retry.
                        flightState.AddEvent(ScheduledEventType.DepartureParking, scheduledEvent.flightEvents, TimeSpan.FromSeconds(0.5));
                    }
                }

                    break;

                case ScheduledEventType.Flaps:
                    // Releases the flap event that DetectFlaps delayed by 2 s on the ground; the
                    // single stored event is enqueued unchanged, and a list of any other size is
                    // dropped without a log line.
                    if (scheduledEvent.flightEvents is { Count: 1 } flapsEvent)
                    {
                        flightState.Events.Enqueue(flapsEvent[0]);
                    }

                    break;

                case ScheduledEventType.TaxiOverspeed:
                    // Releases the taxi overspeed start event that DetectTaxiOverspeed scheduled 5
                    // s after speed first reached 30 kt in TaxiOut.
                    if (scheduledEvent.flightEvents is { Count: 1 } taxiOverspeedEvents)
                    {
                        flightState.Events.Enqueue(taxiOverspeedEvents[0]);
                    }

                    break;

                case ScheduledEventType.LandingGLoad:
                    // Runs 1 s after touchdown, so samples after first contact are in the history
                    // for the peak search.
                    if (scheduledEvent.flightEvents is { Count: 1 } && scheduledEvent.flightEvents[0] is TouchDownFlightEvent touchDownFlightEvent)
                    {
                        // LandingData[^1] is the touchdown item with GroundAltitude 0, because
                        // ChangeStateLanding reverses the list to put it last.
                        var lastLandingData = touchDownFlightEvent.LandingData[^1];
                        // Replaces the single touchdown sample's acceleration with the peak over
                        // the following on-ground samples; if that search fails, the touchdown
                        // sample's own value stays.
                        if (this.GetTouchDownVerticalAcceleration(flightState, touchDownFlightEvent.FlightTime) is { } touchDownVerticalAcceleration)
                        {
                            lastLandingData.VerticalAcceleration = touchDownVerticalAcceleration;
                        }
                        else
                        {
                            Log.Warn("Unable to get touchdown vertical acceleration");
                        }

                        // LandingGLoad and the first touchdown record end up with the same value.
                        // The count check guards Touchdowns[0] for the case where the list has
                        // been cleared since, as ChangeStateGoAround does.
                        flightState.LandingGLoad = lastLandingData.VerticalAcceleration;
                        if (flightState.Touchdowns.Count > 0)
                        {
                            flightState.Touchdowns[0].GForce = lastLandingData.VerticalAcceleration;
                        }

                        // The touchdown event enters the event queue only here, with its refined G
                        // value, about 1 s after the contact itself.
                        flightState.Events.Enqueue(touchDownFlightEvent);
                    }

                    break;

                case ScheduledEventType.BounceGLoad:
                    // Bounce events are completed the same way 1 s after the aircraft settles
                    // back, with the peak acceleration searched from the bounce's own flight time.
                    if (scheduledEvent.flightEvents is { Count: 1 } && scheduledEvent.flightEvents[0] is BounceFlightEvent bouncedFlightEvent)
                    {
                        if (this.GetTouchDownVerticalAcceleration(flightState, bouncedFlightEvent.FlightTime) is { } touchDownVerticalAcceleration)
                        {
                            bouncedFlightEvent.VerticalAcceleration = touchDownVerticalAcceleration;
                        }
                        else
                        {
                            Log.Warn("Unable to get touchdown vertical acceleration");
                        }

                        // Touchdowns[0] is the first contact, which the LandingGLoad handler owns;
                        // with a count above 1 the newest entry is the bounce record added with
                        // this event.
                        if (flightState.Touchdowns.Count > 1)
                        {
                            flightState.Touchdowns[^1].GForce = bouncedFlightEvent.VerticalAcceleration;
                        }

                        flightState.Events.Enqueue(bouncedFlightEvent);
                    }

                    break;

                case ScheduledEventType.TaxiIn:
                    // TaxiIn carries the landing and taxi-in events together. Once the landing
                    // lookup result is available, a diversion is written into the landing event,
                    // and then both events are enqueued, whether or not the lookup succeeded.
                    if (this.nearestAirportStandResponses.TryRemove(ScheduledEventType.TaxiIn, out var nearestAirportStandTaxiIn))
                    {
                        if (nearestAirportStandTaxiIn == null)
                        {
                            Log.Warn("No response from location endpoint");
                        }
                        else
                        {
                            // HasDiverted comes from the lookup service; only the landing event,
                            // the first in the list, receives the diversion details.
                            if (nearestAirportStandTaxiIn.HasDiverted)
                            {
                                // ICAO is preferred over IATA; when both are missing the landing
                                // event gets an empty diversion airport but still the distance to
                                // the booked arrival.
                                var divertedAirport = nearestAirportStandTaxiIn.AirportIcao ?? nearestAirportStandTaxiIn.AirportIata;
                                if (scheduledEvent.flightEvents?.Count > 0 &&
                                    scheduledEvent.flightEvents[0] is LandingFlightEvent landingFlightEvent)
                                {
                                    landingFlightEvent.DiversionAirport = divertedAirport ?? string.Empty;
                                    landingFlightEvent.DiversionDistance = nearestAirportStandTaxiIn.DistanceToArrivalNm;

                                    if (divertedAirport == null)
                                    {
                                        Log.Info("Diverted to an airport with no ICAO/IATA; logging it as unlisted");
                                    }
                                }
                                else
                                {
                                    Log.Warn("Incorrect flight event");
                                }
                            }
                            else if (!HasAirportMatch(nearestAirportStandTaxiIn))
                            {
                                Log.Info("No airport found at landing position (world or regular)");
                            }

                            // Logged for every non-null response, diverted or not, after any
                            // diversion data has been written.
                            Log.Debug($"TaxiIn location resolved source={GetAirportSource(nearestAirportStandTaxiIn)} world={nearestAirportStandTaxiIn.WorldAirportId} airport={nearestAirportStandTaxiIn.AirportId} stand={nearestAirportStandTaxiIn.StandName} icao={nearestAirportStandTaxiIn.AirportIcao} iata={nearestAirportStandTaxiIn.AirportIata} diverted={nearestAirportStandTaxiIn.HasDiverted}");
                        }

                        // Enqueued in list order, so the landing event always precedes the taxi-in
                        // event.
                        if (scheduledEvent.flightEvents != null)
                        {
                            foreach (var taxiInEvent in scheduledEvent.flightEvents)
                            {
                                flightState.Events.Enqueue(taxiInEvent);
                            }
                        }
                    }
                    else
                    {
                        // Same polling as DepartureParking, keeping both events together until the
                        // lookup ends.
                        flightState.AddEvent(ScheduledEventType.TaxiIn, scheduledEvent.flightEvents, TimeSpan.FromSeconds(0.5));
                    }

                    break;

                case ScheduledEventType.Shutdown:
                    // Shutdown completes the ground phase: after the stand lookup, the on-block
                    // event gets the stand name, empty when the lookup failed or returned no name,
                    // and the phase advances from ArrivedAtGate to Deboarding.
                    if (this.nearestAirportStandResponses.TryRemove(ScheduledEventType.Shutdown, out var nearestAirportStandShutdown))
                    {
                        if (scheduledEvent.flightEvents is { Count: 1 } && scheduledEvent.flightEvents[0] is OnBlockFlightEvent flightEvent)
                        {
                            if (nearestAirportStandShutdown == null)
                            {
                                Log.Warn("No response from location endpoint");
                            }
                            else
                            {
                                if (!HasAirportMatch(nearestAirportStandShutdown))
                                {
                                    Log.Info("No airport found at landing position (world or regular)");
                                }
                                Log.Debug($"Shutdown location resolved source={GetAirportSource(nearestAirportStandShutdown)} world={nearestAirportStandShutdown.WorldAirportId} airport={nearestAirportStandShutdown.AirportId} stand={nearestAirportStandShutdown.StandName} icao={nearestAirportStandShutdown.AirportIcao} iata={nearestAirportStandShutdown.AirportIata}");

                                // Unlike the departure stand, a missing shutdown stand is stored
                                // as an empty string rather than "Unknown".
                                flightEvent.Stand = nearestAirportStandShutdown.StandName ?? string.Empty;
                            }

                            flightState.Events.Enqueue(flightEvent);
                            Log.Info("Flight Phase: Deboarding");
                            // Deboarding is set only here, after the stand is known; DetectDoors
                            // accepts both ArrivedAtGate and Deboarding, so a door opened while
                            // the lookup is pending still starts deboarding.
                            flightState.FlightPhase = FlightPhase.Deboarding;
                        }
                        else
                        {
                            // A wrong event list is dropped and the phase stays ArrivedAtGate.
                            Log.Warn("Incorrect flight event");
                        }
                    }
                    else
                    {
                        flightState.AddEvent(ScheduledEventType.Shutdown, scheduledEvent.flightEvents, TimeSpan.FromSeconds(0.5));
                    }

                    break;

                default:
                    // Reached for any event type without a case; the exception propagates out of
                    // ProcessNewData before the current sample is stored.
                    throw new ArgumentOutOfRangeException(nameof(scheduledEvent), "Unknown event");
            }
        }

        /// <summary>
        /// Finds the peak vertical acceleration of one ground contact from the last 1.5 s of
        /// history. It takes the first on-ground sample at or after the contact time, or up to 75
        /// ms before it, then keeps the maximum over the consecutive on-ground samples that follow,
        /// stopping at the first airborne one. Example: contact at 10.000 s, on-ground samples at
        /// 9.950 (1.3), 10.050 (1.6), 10.150 (1.2), then airborne: 9.950 is 50 ms early and
        /// qualifies, and 1.6 is returned.
        /// </summary>
        private double? GetTouchDownVerticalAcceleration(FlightState flightState, TimeSpan touchDownTime)
        {
            // Returns null when the history cannot supply a 1.5 s window.
            if (flightState.FlightData.GetValuesInWindow(TimeSpan.FromSeconds(1.5), false) is not { } values)
            {
                Log.Warn($"Touchdown G: Not enough data for 1.5s ({flightState.FlightProcessingTime}/{flightState.FlightTime})");
                return null;
            }

            // The 75 ms allowance lets a sample stored just before the recorded contact time start
            // the search.
            var touchIndex = values.FindIndex(v => v.FlightData.IsOnGround && (v.FlightTime >= touchDownTime || (touchDownTime - v.FlightTime).TotalMilliseconds < 75));
            if (touchIndex == -1)
            {
                Log.Warn($"Touchdown G: Could not find touchdown point in data ({flightState.FlightProcessingTime}/{flightState.FlightTime})");
                return null;
            }

            // The loop always runs at least once, because the sample at touchIndex is on ground,
            // so double.MinValue is never returned.
            var maxTouchDownGForce = double.MinValue;
            for (var i = touchIndex; i < values.Count && values[i].FlightData.IsOnGround; i++)
            {
                maxTouchDownGForce = Math.Max(maxTouchDownGForce, values[i].FlightData.VerticalAcceleration);
            }

            return maxTouchDownGForce;
        }

        /// <summary>
        /// Captures the AltitudeAboveGround reading of a stationary aircraft on the ground as its
        /// ground offset, so GetAltitudeAboveGround reads about 0 when parked. Example: a parked
        /// reading of 12.4 sets the offset to 12.4, and a later reading of 47.4 is then treated as
        /// 35.
        /// </summary>
        private static void DetectAircraftGroundOffset(FlightState flightState, FlightData flightData)
        {
            if (CanDetectAircraftGroundOffset(flightState, flightData))
            {
                flightState.AircraftGroundOffset = flightData.AltitudeAboveGround;
            }
        }

        private static bool CanDetectAircraftGroundOffset(FlightState flightState, FlightData flightData)
        {
            // The first value is accepted below 1 kt; after that it is refreshed only below 0.01
            // kt, so slow taxi does not move it. Readings of 100 ft or more are never taken.
            return (!flightState.AircraftGroundOffset.HasValue && flightData is { IsOnGround: true, GroundSpeed: < 1, AltitudeAboveGround: < 100 }) ||
                   (flightData is { IsOnGround: true, GroundSpeed: < 0.01, AltitudeAboveGround: < 100 });
        }

        /// <summary>
        /// Cockpit preparation begins on the first live sample with a booking while the phase is
        /// still OnBlocks.
        /// </summary>
        private static bool HasCockpitPreparationStarted(FlightState flightState, Booking? booking)
        {
            return flightState.FlightPhase == FlightPhase.OnBlocks && booking is not null;
        }

        /// <summary>
        /// Enters Boarding and writes the opening entries: system and simulator details, the
        /// aircraft, and any starting configuration the detectors would not report (sim rate other
        /// than 1, gear up, flaps out). The change detectors skip Boarding, so anything already set
        /// when the flight began is only recorded here.
        /// </summary>
        private void ChangeStateCockpitPreparation(FlightState flightState, Booking? booking, FlightData flightData)
        {
            if (!HasCockpitPreparationStarted(flightState, booking))
            {
                return;
            }

            // Setting Boarding first lets the DetectAircraftChange call below pass its phase check
            // on this same sample.
            Log.Info("Flight Phase: Boarding");
            flightState.FlightPhase = FlightPhase.Boarding;

            // System and simulator entries are written once per flight, at the start of boarding.
            flightState.Events.Enqueue(this.CreateSystemFlightEvent(flightState));
            flightState.Events.Enqueue(this.CreateSimulatorFlightEvent(flightState, flightData));

            // The aircraft is recorded here once at boarding, in the sample that begins it.
            this.DetectAircraftChange(flightState, flightData);

            // Stored as CurrentSimRate so DetectSimulationRateChange reports only later changes.
            // Rounding to 5 decimals absorbs small float errors: 0.999999998 becomes 1 and
            // produces no event.
            var simulationRate = (decimal)Math.Round(flightData.SimRate, 5);
            flightState.CurrentSimRate = simulationRate;
            if (simulationRate != 1)
            {
                flightState.Events.Enqueue(CreateSimulationRateFlightEvent(flightState, simulationRate));
            }

            // The gear-up and flaps events below use the corrected height and the indicated
            // airspeed of this first boarding sample.
            if (!flightData.IsGearDown)
            {
                flightState.Events.Enqueue(this.CreateGearUpFlightEvent(flightState, flightData.IsOnGround, GetAltitudeAboveGround(flightState, flightData), flightData.IndicatedAirspeed));
            }

            if (flightData.Flaps > 0)
            {
                // The flap name comes from the addon service, using the addon of the aircraft in
                // this sample.
                flightState.Events.Enqueue(this.CreateFlapsFlightEvent(flightState, flightData.Flaps, this.addonService.GetFlapsName(flightData.Flaps, flightData.Aircraft?.Addon), flightData.IsOnGround, GetAltitudeAboveGround(flightState, flightData), flightData.IndicatedAirspeed));
            }
        }

        /// <summary>
        /// Crash is accepted from any phase except OnBlocks and Crashed itself, so the event is
        /// written once. Crashed counts as ended in IsFlightStartedAndNotEnded and no transition
        /// starts from it, so the phase stays Crashed.
        /// </summary>
        private static bool HasCrashed(FlightState flightState, FlightData flightData)
        {
            return flightState.FlightPhase is not (FlightPhase.OnBlocks or FlightPhase.Crashed) && flightData.HasCrashed;
        }

        private void ChangeStateCrashed(FlightState flightState, FlightData flightData)
        {
            if (!HasCrashed(flightState, flightData))
            {
                return;
            }

            Log.Info("Flight Phase: Crashed");
            // From here the flight clock stops on the next sample, because DetectTimerChange no
            // longer sees a started, unended phase.
            flightState.FlightPhase = FlightPhase.Crashed;

            flightState.Events.Enqueue(this.CreateCrashFlightEvent(flightState));
        }

        private static bool HasStartedPushback(FlightState flightState, FlightData flightData)
        {
            // Pushback starts at 1.5 kt ground speed while boarding.
            return flightState.FlightPhase == FlightPhase.Boarding && flightData.GroundSpeed >= 1.5;
        }

        private void ChangeStatePushback(FlightState flightState, FlightData flightData)
        {
            if (!HasStartedPushback(flightState, flightData))
            {
                return;
            }

            // Closes a boarding that is still open; its duration is measured on the processing
            // clock because the flight clock does not run during Boarding.
            if (flightState.BoardingStartedAt is { } boardingStartedAt)
            {
                var boardingDuration = flightState.FlightProcessingTime - boardingStartedAt;
                flightState.Events.Enqueue(this.CreateBoardingFlightEvent(flightState, true, boardingDuration));
                flightState.BoardingStartedAt = null;
            }

            Log.Info("Flight Phase: Pushback");
            Log.Debug("Initialize flight time");
            // Flight time is reset here, so later event FlightTime values count from pushback. The
            // argument is the inverse of IsPaused, which is false on every sample that reaches a
            // transition.
            flightState.InitializeFlightTime(!flightData.IsPaused);

            // Discards the boarding history and altitude statistics, whose flight times predate
            // the reset; windowed queries from here on see only samples from pushback onwards.
            flightState.FlightData.Clear();
            flightState.IndicatedAltitudeStatistics.Clear();

            flightState.FlightPhase = FlightPhase.Pushback;

            // Fuel on board at pushback is recorded with the event.
            flightState.Events.Enqueue(this.CreatePushbackFlightEvent(flightState, flightData.FuelWeight));
        }

        private static bool HasStartedTaxiOut(FlightState flightState, FlightData flightData)
        {
            // TaxiOut starts at 7 kt, either from Pushback or straight from Boarding, skipping
            // Pushback.
            return flightState.FlightPhase is FlightPhase.Boarding or FlightPhase.Pushback && flightData.GroundSpeed >= 7.0;
        }

        private void ChangeStateTaxiOut(FlightState flightState, FlightData flightData)
        {
            if (!HasStartedTaxiOut(flightState, flightData))
            {
                return;
            }

            // Only a direct Boarding-to-TaxiOut move still has boarding open here; a prior
            // Pushback would already have closed it.
            if (flightState.FlightPhase == FlightPhase.Boarding && flightState.BoardingStartedAt is { } boardingStartedAt)
            {
                var boardingDuration = flightState.FlightProcessingTime - boardingStartedAt;
                flightState.Events.Enqueue(this.CreateBoardingFlightEvent(flightState, true, boardingDuration));
                flightState.BoardingStartedAt = null;
            }

            Log.Info("Flight Phase: TaxiOut");
            flightState.FlightPhase = FlightPhase.TaxiOut;

            flightState.Events.Enqueue(this.CreateTaxiOutFlightEvent(flightState));
        }

        private static bool HasStartedTakeoff(FlightState flightState, FlightData flightData)
        {
            // Takeoff starts at 45 kt ground speed during TaxiOut.
            return flightState.FlightPhase == FlightPhase.TaxiOut && flightData.GroundSpeed >= 45.0;
        }

        private void ChangeStateTakeoff(FlightState flightState, FlightData flightData)
        {
            // While still on the ground in Takeoff the highest pitch is tracked, which is the
            // rotation peak reported at liftoff. The takeoff sample itself is not tracked, because
            // the phase is still TaxiOut at this check.
            if (flightState.FlightPhase == FlightPhase.Takeoff && flightData.IsOnGround)
            {
                flightState.TakeOffRotationMaxPitch = Math.Max(flightData.Pitch, flightState.TakeOffRotationMaxPitch ?? double.MinValue);
            }

            if (!HasStartedTakeoff(flightState, flightData))
            {
                return;
            }

            Log.Info("Flight Phase: Takeoff");
            flightState.FlightPhase = FlightPhase.Takeoff;
            // Fuel and total weight at the start of the takeoff roll are recorded with the event.
            flightState.Events.Enqueue(this.CreateTakeOffFlightEvent(flightState, flightData.FuelWeight, flightData.TotalWeight));
            // Reset on every entry to Takeoff, so a run after a rejected takeoff tracks its own
            // rotation.
            flightState.TakeOffRotationMaxPitch = null;

            // add TaxiOverspeed events that occurred while aircraft was still on the ground
            if (flightState.CurrentMaxTaxiOverspeed is not null)
            {
                flightState.AddEvent(ScheduledEventType.TaxiOverspeed, TimeSpan.Zero);
                // Clearing the peak means taxi-in monitoring later starts with no overspeed in
                // progress.
                flightState.CurrentMaxTaxiOverspeed = null;
            }
        }

        private static bool HasRejectedTakeoff(FlightState flightState, FlightData flightData)
        {
            // A takeoff roll that falls below 40 kt returns to TaxiOut. The 5 kt gap below the 45
            // kt takeoff threshold keeps a speed hovering near one value from switching the phase
            // back and forth.
            return flightState.FlightPhase == FlightPhase.Takeoff && flightData.GroundSpeed < 40.0;
        }

        private void ChangeStateRejectedTakeoff(FlightState flightState, FlightData flightData)
        {
            if (!HasRejectedTakeoff(flightState, flightData))
            {
                return;
            }

            Log.Info("Flight Phase: Rejected Takeoff, Taxi Out");
            flightState.FlightPhase = FlightPhase.TaxiOut;
            flightState.Events.Enqueue(this.CreateRejectedTakeoffFlightEvent(flightState));
        }

        /// <summary>
        /// Climb is entered from four phases, each with its own test: Takeoff once airborne 35 ft
        /// above the ground offset; Cruise 500 ft above the cruise altitude; Descent or Approach
        /// 500 ft above the lowest altitude reached; GoAround after 20 s with positive vertical
        /// speed and 35 ft AGL. Example: cruise at 35,000, indicated 35,500 triggers Climb while
        /// 35,450 does not.
        /// </summary>
        private static bool HasStartedClimb(FlightState flightState, FlightData flightData)
        {
            if (flightState.FlightPhase == FlightPhase.Takeoff)
            {
                return !flightData.IsOnGround && GetAltitudeAboveGround(flightState, flightData) >= 35;
            }

            if (flightState.FlightPhase == FlightPhase.Cruise)
            {
                return flightState.CurrentCruiseAltitude.HasValue && flightData.AltitudeIndicated - flightState.CurrentCruiseAltitude.Value >= 500;
            }

            if (flightState.FlightPhase is FlightPhase.Descent or FlightPhase.Approach)
            {
                // A climb during Descent or Approach is measured from the lowest altitude since
                // the descent began, so a level-off followed by a 500 ft climb returns to Climb.
                return flightState.CurrentMinDescentAltitude.HasValue && flightData.AltitudeIndicated - flightState.CurrentMinDescentAltitude.Value >= 500;
            }

            if (flightState.FlightPhase == FlightPhase.GoAround)
            {
                // GoAroundStart is a flight time, so time while the flight clock is stopped does
                // not count towards the 20 s.
                return flightState.GoAroundStart.HasValue &&
                       flightState.FlightTime - flightState.GoAroundStart.Value > TimeSpan.FromSeconds(20) &&
                       flightData.VerticalSpeed > 0 &&
                       GetAltitudeAboveGround(flightState, flightData) >= 35;
            }

            return false;
        }

        private void ChangeStateClimb(FlightState flightState, FlightData flightData)
        {
            if (flightState.FlightPhase == FlightPhase.Climb)
            {
                // Highest rounded altitude while climbing; HasStartedDescent uses it to catch a
                // climb that turns into a descent 500 ft below the peak.
                flightState.CurrentMaxClimbAltitude = Math.Max((int)Math.Round(flightData.AltitudeIndicated), flightState.CurrentMaxClimbAltitude ?? int.MinValue);
            }

            if (!HasStartedClimb(flightState, flightData))
            {
                return;
            }

            if (flightState.FlightPhase == FlightPhase.Takeoff)
            {
                // The liftoff event is backdated to the last on-ground sample in the last 30 s,
                // the moment before the aircraft left the ground, and reports that sample's pitch,
                // roll and speed with the rotation peak from the roll. No liftoff event is written
                // if the window is missing or holds no on-ground sample.
                if (flightState.FlightData.GetValuesInWindow(TimeSpan.FromSeconds(30), true) is { } flightDataInWindow &&
                    flightDataInWindow.FindLastIndex(v => v.FlightData.IsOnGround) is { } onGroundIndex and >= 0 &&
                    onGroundIndex < flightDataInWindow.Count)
                {
                    var onGroundValue = flightDataInWindow[onGroundIndex];
                    // Without a tracked rotation peak the liftoff sample's own pitch is used as
                    // the maximum.
                    flightState.Events.Enqueue(CreateLiftOffFlightEvent(onGroundValue.Timestamp, onGroundValue.FlightTime, onGroundValue.FlightData.Pitch, flightState.TakeOffRotationMaxPitch ?? onGroundValue.FlightData.Pitch, onGroundValue.FlightData.Roll, onGroundValue.FlightData.IndicatedAirspeed));
                }
            }

            Log.Info("Flight Phase: Climb");
            flightState.FlightPhase = FlightPhase.Climb;
            // The reference altitudes of the other phases are cleared, so each starts its own
            // tracking from its first sample.
            flightState.CurrentCruiseAltitude = null;
            flightState.CurrentMinDescentAltitude = null;
            flightState.GoAroundStart = null;

            // don't write another CLM event if aircraft climbs to higher FL
            if (!flightState.WasInCruiseAlready)
            {
                // The climb event therefore marks only the climb after takeoff or go-around before
                // the first cruise; a later climb from Cruise is reported by a step-climb event
                // once a new level is reached.
                flightState.Events.Enqueue(this.CreateClimbFlightEvent(flightState, flightData.Pitch, flightData.Roll, flightData.IndicatedAirspeed));
            }
        }

        /// <summary>
        /// In Climb with a booked cruise altitude, one minute of stable altitude suffices if the
        /// start altitude rounds to the booked one in hundreds of feet; if the last minute is not
        /// stable, false is returned without trying the longer rule. Otherwise four minutes of
        /// stable altitude are needed, which is also the only rule for levelling off from Descent.
        /// Example: booked 35,000, stable start at 34,970: 349.7 rounds to 350, equal to 350, so
        /// Cruise is detected after one minute.
        /// </summary>
        private bool HasStartedCruise(FlightState flightState, Booking? booking, out (TimeSpan FlightTime, DateTime Timestamp, FlightData FlightData)? flightDataAtStart)
        {
            if (flightState.FlightPhase == FlightPhase.Climb)
            {
                if (booking != null && booking.Altitude.HasValue)
                {
                    if (!IsCruiseStableSince(flightState, TimeSpan.FromMinutes(1), out flightDataAtStart))
                    {
                        flightDataAtStart = null;
                        return false;
                    }

                    // A missing start sample gives NaN, which never compares equal, so the
                    // booked-altitude rule fails and the four-minute rule is tried next.
                    if (Math.Round(flightDataAtStart?.FlightData.AltitudeIndicated / 100 ?? double.NaN) == Math.Round(booking.Altitude.Value / 100d))
                    {
                        Log.Info("Detected cruise after 1 min at booked cruise altitude");
                        return true;
                    }
                }

                if (IsCruiseStableSince(flightState, TimeSpan.FromMinutes(4), out flightDataAtStart))
                {
                    // IsCruiseStableSince can succeed without a start sample; the history is
                    // logged to help explain that case, and true is still returned, leaving
                    // ChangeStateCruise to reject it.
                    if (flightDataAtStart is null)
                    {
                        if (flightState.FlightData.GetValuesInWindow(TimeSpan.FromMinutes(4), true) is { } values)
                        {
                            Log.Warn($"Flight data contains {values.Count} items, first: {values[0].Timestamp}/{values[0].FlightTime}, last: {values[^1].Timestamp}/{values[^1].FlightTime}");
                        }
                        else
                        {
                            Log.Warn("Flight data contains no data");
                        }
                    }

                    Log.Info("Detected cruise after 4 min");
                    return true;
                }
            }
            else if (flightState.FlightPhase == FlightPhase.Descent && IsCruiseStableSince(flightState, TimeSpan.FromMinutes(4), out flightDataAtStart))
            {
                // Levelling off from Descent writes a step-climb event in ChangeStateCruise, since
                // WasInCruiseAlready is set by then.
                Log.Info("Detected cruise after 4 min");
                return true;
            }

            flightDataAtStart = null;
            return false;
        }

        /// <summary>
        /// Altitude counts as stable when the indicated altitude statistics over the period have a
        /// spread under 200 ft. The history window is then walked from its start for the first
        /// sample that has reached the median, at or above it when climbing and at or below when
        /// descending, so cruise is backdated to the level-off. Example: climbing through 34,850,
        /// 34,950, 35,000, 35,000, 35,010 (spread 160, median 35,000) picks the third sample.
        /// </summary>
        private static bool IsCruiseStableSince(FlightState flightState, TimeSpan checkTimeSpan, out (TimeSpan FlightTime, DateTime Timestamp, FlightData FlightData)? flightDataAtStart)
        {
            // Missing minimum or maximum values count as not stable.
            if (!(flightState.IndicatedAltitudeStatistics.Min(checkTimeSpan) is { } minAltitude &&
                flightState.IndicatedAltitudeStatistics.Max(checkTimeSpan) is { } maxAltitude &&
                Math.Abs(minAltitude - maxAltitude) < 200))
            {
                flightDataAtStart = null;
                return false;
            }

            if (flightState.IndicatedAltitudeStatistics.Median(checkTimeSpan) is { } medianAltitude)
            {
                // A missing window is treated as empty, which falls through to GetValueFrom below.
                foreach (var (time, datetime, flightData) in flightState.FlightData.GetValuesInWindow(checkTimeSpan, false) ?? [])
                {
                    if (flightState.FlightPhase == FlightPhase.Climb && GreaterThanOrApproximatelyEqual(flightData.AltitudeIndicated, medianAltitude))
                    {
                        flightDataAtStart = (time, datetime, flightData);
                        return true;
                    }

                    if (flightState.FlightPhase == FlightPhase.Descent && SmallerThanOrApproximatelyEqual(flightData.AltitudeIndicated, medianAltitude))
                    {
                        flightDataAtStart = (time, datetime, flightData);
                        return true;
                    }
                }
            }

            // When no sample reaches the median, or no median exists, the start sample comes from
            // FlightData.GetValueFrom for the same period; it may be null while true is still
            // returned.
            flightDataAtStart = flightState.FlightData.GetValueFrom(checkTimeSpan);
            return true;
        }

        /// <summary>
        /// Uses a 1e-6 tolerance, so a sample equal to the median up to floating-point rounding
        /// still counts as having reached it.
        /// </summary>
        private static bool GreaterThanOrApproximatelyEqual(double a, double b, double epsilon = 1e-6)
        {
            return (a - b) >= -epsilon;
        }

        private static bool SmallerThanOrApproximatelyEqual(double a, double b, double epsilon = 1e-6)
        {
            return (a - b) <= epsilon;
        }

        private void ChangeStateCruise(FlightState flightState, Booking? booking, FlightData flightData)
        {
            if (flightState.FlightPhase == FlightPhase.Cruise)
            {
                // While in Cruise the highest rounded altitude is kept as MaxCruiseAltitude;
                // nothing in this service resets it.
                flightState.MaxCruiseAltitude = Math.Max((int)Math.Round(flightData.AltitudeIndicated), flightState.MaxCruiseAltitude ?? int.MinValue);
            }

            if (!this.HasStartedCruise(flightState, booking, out var flightDataAtStart))
            {
                return;
            }

            Log.Info("Flight Phase: Cruise");
            if (!flightDataAtStart.HasValue)
            {
                // should never happen
                Log.Warn("Detected cruise phase, but got no data at start time");
                return;
            }

            flightState.FlightPhase = FlightPhase.Cruise;
            // The cruise reference is the altitude of the backdated start sample, not the current
            // one; HasStartedClimb and HasStartedDescent measure their 500 ft margins from it.
            flightState.CurrentCruiseAltitude = (int)Math.Round(flightDataAtStart.Value.FlightData.AltitudeIndicated);
            flightState.CurrentMaxClimbAltitude = null;
            flightState.CurrentMinDescentAltitude = null;

            // Later level-offs, after a climb from cruise or a descent that levels out, write a
            // step-climb event; both kinds carry the start sample's time and data.
            if (flightState.WasInCruiseAlready)
            {
                flightState.Events.Enqueue(CreateStepClimbFlightEvent(flightDataAtStart.Value.Timestamp, flightDataAtStart.Value.FlightTime, flightDataAtStart.Value.FlightData.AltitudeIndicated, flightDataAtStart.Value.FlightData.Pitch, flightDataAtStart.Value.FlightData.IndicatedAirspeed));
            }
            else
            {
                // only log CRZ once to avoid false ACARS messages
                flightState.WasInCruiseAlready = true;
                flightState.Events.Enqueue(CreateCruiseFlightEvent(flightDataAtStart.Value.Timestamp, flightDataAtStart.Value.FlightTime, flightDataAtStart.Value.FlightData.AltitudeIndicated, flightDataAtStart.Value.FlightData.Pitch, flightDataAtStart.Value.FlightData.IndicatedAirspeed));
            }
        }

        /// <summary>
        /// Descent starts 500 ft below the cruise altitude, 500 ft below the peak of a climb that
        /// never reached cruise, or from GoAround after 20 s with negative vertical speed. Example:
        /// a climb that peaked at 12,000 and now reads 11,480 enters Descent; 11,520 does not.
        /// </summary>
        private static bool HasStartedDescent(FlightState flightState, FlightData flightData)
        {
            if (flightState.FlightPhase == FlightPhase.Cruise)
            {
                return flightState.CurrentCruiseAltitude is { } currentCruiseAltitude && currentCruiseAltitude - flightData.AltitudeIndicated >= 500;
            }

            if (flightState.FlightPhase == FlightPhase.Climb)
            {
                return flightState.CurrentMaxClimbAltitude is { } currentMaxClimbAltitude && currentMaxClimbAltitude - flightData.AltitudeIndicated >= 500;
            }

            if (flightState.FlightPhase == FlightPhase.GoAround)
            {
                return flightState.GoAroundStart.HasValue &&
                       flightState.FlightTime - flightState.GoAroundStart.Value > TimeSpan.FromSeconds(20) &&
                       flightData.VerticalSpeed < 0;
            }

            return false;
        }

        private void ChangeStateDescent(FlightState flightState, FlightData flightData)
        {
            if (flightState.FlightPhase == FlightPhase.Descent)
            {
                // Lowest rounded altitude during Descent; Approach and FinalApproach keep lowering
                // the same value, because entering them does not reset it.
                flightState.CurrentMinDescentAltitude = Math.Min((int)Math.Round(flightData.AltitudeIndicated), flightState.CurrentMinDescentAltitude ?? int.MaxValue);
            }

            if (!HasStartedDescent(flightState, flightData))
            {
                return;
            }

            Log.Info("Flight Phase: Descent");
            flightState.FlightPhase = FlightPhase.Descent;
            flightState.CurrentCruiseAltitude = null;
            flightState.CurrentMaxClimbAltitude = null;
            flightState.GoAroundStart = null;

            // Each entry into Descent writes a descent event, including one after a go-around.
            flightState.Events.Enqueue(this.CreateDescentFlightEvent(flightState));
        }

        /// <summary>
        /// From Descent, Approach begins with flaps out below 10,000 ft, or below 6,000 ft within
        /// 30 nm of the booked arrival. Both rules use the raw AltitudeAboveGround without the
        /// ground offset, and without a booking only the flaps rule applies.
        /// </summary>
        private static bool HasStartedApproach(FlightState flightState, Booking? booking, FlightData flightData)
        {
            return flightState.FlightPhase == FlightPhase.Descent &&
                   ((flightData.Flaps > 0 && flightData.AltitudeAboveGround < 10000) ||
                    (flightData.AltitudeAboveGround < 6000 && booking != null && GreatCircleCalculator.GetDistance(flightData.Latitude, flightData.Longitude, booking.Arrival.Latitude, booking.Arrival.Longitude) < 30.0));
        }

        private void ChangeStateApproach(FlightState flightState, Booking? booking, FlightData flightData)
        {
            if (flightState.FlightPhase == FlightPhase.Approach)
            {
                // A climb 500 ft above this minimum returns to Climb through HasStartedClimb.
                flightState.CurrentMinDescentAltitude = Math.Min((int)Math.Round(flightData.AltitudeIndicated), flightState.CurrentMinDescentAltitude ?? int.MaxValue);
            }

            if (!HasStartedApproach(flightState, booking, flightData))
            {
                return;
            }

            Log.Info("Flight Phase: Approach");
            flightState.FlightPhase = FlightPhase.Approach;

            flightState.Events.Enqueue(this.CreateApproachFlightEvent(flightState));
        }

        /// <summary>
        /// Approach or Descent below 2,500 ft raw AGL enters FinalApproach directly. Climb or
        /// Cruise enter it when low and sinking: under 500 ft AGL with vertical speed below -50,
        /// airborne for the whole last minute, lower than 30 s ago, and averaging a negative
        /// vertical speed over those 30 s. The whole-minute airborne check means a climb-out still
        /// within a minute of the takeoff roll is never treated as an approach.
        /// </summary>
        private static bool HasStartedFinalApproach(FlightState flightState, FlightData flightData)
        {
            if (flightState.FlightPhase is FlightPhase.Approach or FlightPhase.Descent && flightData.AltitudeAboveGround < 2500)
            {
                return true;
            }

            if (flightState.FlightPhase is FlightPhase.Climb or FlightPhase.Cruise &&
                flightData is { AltitudeAboveGround: < 500, VerticalSpeed: < -50 } &&
                flightState.FlightData.GetValuesInWindow(TimeSpan.FromMinutes(1), true) is { } values60 &&
                values60.All(v => !v.FlightData.IsOnGround) &&
                flightState.FlightData.GetValuesInWindow(TimeSpan.FromSeconds(30), false) is { } values30 &&
                values30[0].FlightData.Altitude > flightData.Altitude &&
                values30.Average(v => v.FlightData.VerticalSpeed) < 0)
            {
                return true;
            }

            return false;
        }

        private void ChangeStateFinalApproach(FlightState flightState, FlightData flightData)
        {
            if (flightState.FlightPhase == FlightPhase.FinalApproach)
            {
                // HasStartedGoAround measures the climb away from this minimum.
                flightState.CurrentMinDescentAltitude = Math.Min((int)Math.Round(flightData.AltitudeIndicated), flightState.CurrentMinDescentAltitude ?? int.MaxValue);
            }

            if (!HasStartedFinalApproach(flightState, flightData))
            {
                return;
            }

            Log.Info("Flight Phase: Final Approach");
            flightState.FlightPhase = FlightPhase.FinalApproach;

            // The final-approach event records the indicated airspeed at entry.
            flightState.Events.Enqueue(this.CreateFinalApproachFlightEvent(flightState, flightData.IndicatedAirspeed));
        }

        private static bool HasTouchedDown(FlightState flightState, FlightData flightData)
        {
            // Touchdown is the first on-ground sample in FinalApproach.
            return flightState.FlightPhase == FlightPhase.FinalApproach && flightData.IsOnGround;
        }

        private static bool HasBounced(FlightState flightState, FlightData flightData)
        {
            // First airborne sample after touchdown in Landing; the flag stops this from firing
            // again until the aircraft is judged to be back on the ground.
            return flightState.FlightPhase == FlightPhase.Landing && !flightData.IsOnGround && !flightState.IsAirborneAfterTouchdown;
        }

        /// <summary>
        /// Decides whether the airborne stretch that just ended counts as a bounce. Trailing
        /// on-ground samples are removed from the last 300 ms, and airborne time runs from the last
        /// remaining on-ground sample, or the window start, to the last airborne one; 200 ms or
        /// more counts. Example at 50 ms steps: ground 0, airborne 50–250, ground 300 gives 250 ms,
        /// a bounce; ground to 50, airborne 100–200 gives 150 ms, not one.
        /// </summary>
        private static bool HasBouncedBack(FlightState flightState, FlightData flightData)
        {
            if (flightState.FlightPhase != FlightPhase.Landing || !flightData.IsOnGround || !flightState.IsAirborneAfterTouchdown)
            {
                return false;
            }

            if (flightState.FlightData.GetValuesInWindow(TimeSpan.FromMilliseconds(300), false) is not { } values)
            {
                return false;
            }

            // only airborne if data in window is continuously airborne
            var lastAirborne = values.FindLastIndex(v => !v.FlightData.IsOnGround);
            // With no airborne sample in the window FindLastIndex returns -1 and the whole list is
            // removed, which the empty check below turns into false.
            if (lastAirborne < values.Count - 1)
            {
                values.RemoveRange(lastAirborne + 1, values.Count - (lastAirborne + 1));
            }

            if (values.Count == 0)
            {
                return false;
            }

            var lastOnGround = values.FindLastIndex(v => v.FlightData.IsOnGround);
            // With no on-ground sample left, the stretch is measured from the window start, so it
            // is capped by the 300 ms window.
            var baseFlightTime = lastOnGround < 0 ? values[0].FlightTime : values[lastOnGround].FlightTime;

            var airborneDuration = values[^1].FlightTime - baseFlightTime;
            return airborneDuration.TotalMilliseconds >= 200;
        }

        private void ChangeStateLanding(FlightState flightState, FlightData flightData)
        {
            // Marks the start of an airborne stretch after touchdown; nothing else happens on that
            // sample.
            if (HasBounced(flightState, flightData))
            {
                flightState.IsAirborneAfterTouchdown = true;
                return;
            }

            if (HasBouncedBack(flightState, flightData))
            {
                flightState.IsAirborneAfterTouchdown = false;
                // A completed bounce adds another touchdown record using the live VerticalSpeed,
                // while the first contact uses VerticalSpeedTouchdown.
                this.RecordTouchdown(flightState, flightData, flightData.VerticalSpeed);
                // The bounce event waits 1 s in the scheduler so the BounceGLoad handler can take
                // the peak acceleration of the new contact from the history.
                flightState.AddEvent(ScheduledEventType.BounceGLoad, this.CreateBounceFlightEvent(flightState, flightData.VerticalSpeed, flightData.VerticalAcceleration, flightData.IsGearDown, flightData.Pitch, flightData.Roll, flightData.IndicatedAirspeed), TimeSpan.FromSeconds(1));
                return;
            }

            if (!HasTouchedDown(flightState, flightData))
            {
                return;
            }

            Log.Info("Flight Phase: Landing");
            // The touchdown position is the start point for the rollout bearing and the landing
            // distance computed in ChangeStateTaxiIn.
            flightState.TouchDownPosition = (flightData.Latitude, flightData.Longitude);
            // Landing rate and G load are provisional here; LandingGLoad is replaced by the peak
            // value when the LandingGLoad handler runs 1 s later.
            flightState.LandingRate = flightData.VerticalSpeedTouchdown;
            flightState.LandingGLoad = flightData.VerticalAcceleration;
            // Clearing ensures this contact becomes Touchdowns[0], the entry the LandingGLoad
            // handler updates.
            flightState.Touchdowns.Clear();
            this.RecordTouchdown(flightState, flightData, flightData.VerticalSpeedTouchdown);

            // The MSL altitude at touchdown is the reference for the approach profile: target
            // heights are added to it and each stored GroundAltitude is measured back from it, so
            // the touchdown item is 0 by definition.
            var airportAltitude = flightData.Altitude;
            var landingData = new List<LandingDataItem>
            {
                new()
                {
                    GroundAltitude = 0,
                    VerticalSpeed = flightState.LandingRate.Value,
                    VerticalAcceleration = flightState.LandingGLoad.Value,
                    IsGearDown = flightData.IsGearDown,
                    Pitch = flightData.Pitch,
                    Roll = flightData.Roll,
                    IndicatedAirSpeed = flightData.IndicatedAirspeed,
                    FramesPerSecond = flightData.FramesPerSecond,
                },
            };

            // The profile draws on the last 10 minutes of history, reduced to the FlightData of
            // each entry.
            var values = flightState.FlightData.GetValuesInWindow(TimeSpan.FromMinutes(10), true)?.Select(v => v.FlightData).ToList();
            if (values != null && values.Count > 0)
            {
                // Heights above the touchdown point at which the approach profile is sampled. Each
                // stored GroundAltitude is the rounded real height of the closest sample, not the
                // target: a target of 500 whose closest sample is 512.4 ft above touchdown gives
                // 512.
                int[] targetAltitudes = [10, 20, 30, 40, 50, 100, 200, 300, 500, 1000, 1500, 2000];

                foreach (var targetAltitude in targetAltitudes)
                {
                    // The same sample can be closest to two targets, in which case it appears
                    // twice in the profile.
                    var data = FindClosestFlightData(values, targetAltitude + airportAltitude);
                    if (data != null)
                    {
                        landingData.Add(new LandingDataItem
                        {
                            GroundAltitude = Math.Round(data.Altitude - airportAltitude, MidpointRounding.AwayFromZero),
                            VerticalSpeed = data.VerticalSpeed,
                            VerticalAcceleration = data.VerticalAcceleration,
                            IsGearDown = data.IsGearDown,
                            Pitch = data.Pitch,
                            Roll = data.Roll,
                            IndicatedAirSpeed = data.IndicatedAirspeed,
                            FramesPerSecond = data.FramesPerSecond,
                        });
                    }
                }
            }

            // Reversing orders the profile from the highest sample down to the touchdown item,
            // which ends up last; targets without a match are simply absent, and the LandingGLoad
            // handler reads the touchdown item as LandingData[^1].
            landingData.Reverse();

            flightState.FlightPhase = FlightPhase.Landing;
            // The touchdown event is held 1 s in the scheduler so its G value can be refined from
            // the samples after contact.
            flightState.AddEvent(ScheduledEventType.LandingGLoad, this.CreateTouchDownFlightEvent(flightState, landingData), TimeSpan.FromSeconds(1));
        }

        /// <summary>
        /// Walks the history backwards from the newest sample and returns the closest one by MSL
        /// altitude, stopping once the difference grows more than 100 ft beyond the best seen. The
        /// newest samples are the final descent, so this picks the last pass through the target
        /// height and ignores an earlier pass at that height. Example: newest-first differences
        /// 1,490, 900, 20, 150 stop at 150, which is 130 worse than 20, and return the 20 ft
        /// sample.
        /// </summary>
        private static FlightData? FindClosestFlightData(List<FlightData> values, double targetAltitude)
        {
            if (values.Count == 0)
            {
                return null;
            }

            var smallestDifference = double.MaxValue;
            FlightData? closestValue = null;

            for (var i = values.Count - 1; i >= 0; i--)
            {
                var difference = Math.Abs(values[i].Altitude - targetAltitude);
                if (difference < smallestDifference)
                {
                    smallestDifference = difference;
                    closestValue = values[i];
                }

                // Without this early exit a later-in-loop, earlier-in-time sample could win if it
                // happened to be closer.
                if (closestValue != null && difference - 100 > smallestDifference)
                {
                    return closestValue;
                }
            }

            return closestValue;
        }

        /// <summary>
        /// From Landing, a go-around needs the aircraft airborne 50 ft above the ground offset,
        /// climbing, and airborne for every sample of the last 5 s, which sets it apart from a
        /// bounce. From FinalApproach it needs 1,000 ft above the lowest altitude reached, or 500
        /// ft with vertical speed above 200. Example: minimum 1,200, now 1,750 climbing at 800
        /// gives a go-around; 1,750 at 100 does not.
        /// </summary>
        private static bool HasStartedGoAround(FlightState flightState, FlightData flightData)
        {
            if (flightState.FlightPhase == FlightPhase.Landing && !flightData.IsOnGround && GetAltitudeAboveGround(flightState, flightData) >= 50 && flightData.VerticalSpeed > 0 &&
                flightState.FlightData.GetValuesInWindow(TimeSpan.FromSeconds(5), false) is { } values)
            {
                return values.All(v => !v.FlightData.IsOnGround);
            }

            if (flightState.FlightPhase == FlightPhase.FinalApproach)
            {
                if (flightState.CurrentMinDescentAltitude is { } currentMinDescentAltitude)
                {
                    var altitudeDifference = flightData.AltitudeIndicated - currentMinDescentAltitude;
                    if (altitudeDifference >= 1000)
                    {
                        return true;
                    }

                    if (altitudeDifference >= 500 && flightData.VerticalSpeed > 200)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private void ChangeStateGoAround(FlightState flightState, FlightData flightData)
        {
            if (!HasStartedGoAround(flightState, flightData))
            {
                return;
            }

            // GoAroundStart is taken from flight time; Climb and Descent wait 20 s from it before
            // taking over.
            flightState.GoAroundStart = flightState.FlightTime;
            flightState.FlightPhase = FlightPhase.GoAround;

            // Clears everything recorded for the abandoned landing, including touchdowns, the
            // approach trace and its throttle stamp, so the next approach and landing start empty.
            flightState.IsAirborneAfterTouchdown = false;
            flightState.LandingRate = null;
            flightState.LandingGLoad = null;
            flightState.LandingTrueBearing = null;
            flightState.TouchDownPosition = null;
            flightState.CurrentMinDescentAltitude = null;
            flightState.Touchdowns.Clear();
            flightState.ApproachSamples.Clear();
            flightState.LastApproachSampleUtc = null;

            flightState.Events.Enqueue(this.CreateGoAroundFlightEvent(flightState));
        }

        /// <summary>
        /// Ends the landing roll on the ground below 25 kt, or below 60 kt once the heading differs
        /// by more than 20° from the rollout bearing, which catches a fast turn-off. Example:
        /// rollout bearing 270, heading 295 at 40 kt differs by 25° and enters TaxiIn.
        /// </summary>
        private static bool HasStartedTaxiIn(FlightState flightState, FlightData flightData)
        {
            if (flightState.FlightPhase != FlightPhase.Landing)
            {
                return false;
            }

            if (flightData.IsOnGround && flightData.GroundSpeed < 25)
            {
                return true;
            }

            return flightData.IsOnGround && flightData.GroundSpeed < 60 && flightState.LandingTrueBearing is { } initialBearing && GreatCircleCalculator.SmallestHeadingDifference(initialBearing, flightData.HeadingTrue) > 20;
        }

        private void ChangeStateTaxiIn(FlightState flightState, Booking? booking, FlightData flightData)
        {
            if (booking is not null)
            {
                if (flightState is { FlightPhase: FlightPhase.Landing })
                {
                    // The rollout bearing is taken once, from the touchdown point to the first
                    // position at least 200 m away (nautical miles × 1852 gives metres), giving
                    // the direction of the landing roll for the turn-off check.
                    if (flightState.TouchDownPosition is not null && flightState.LandingTrueBearing is null &&
                        GreatCircleCalculator.GetDistance(flightState.TouchDownPosition.Value.Latitude, flightState.TouchDownPosition.Value.Longitude, flightData.Latitude, flightData.Longitude) * 1852 >= 200)
                    {
                        flightState.LandingTrueBearing = GreatCircleCalculator.CalculateInitialBearing(
                            flightState.TouchDownPosition.Value.Latitude, flightState.TouchDownPosition.Value.Longitude,
                            flightData.Latitude, flightData.Longitude);
                    }
                }

                if (HasStartedTaxiIn(flightState, flightData))
                {
                    Log.Info("Flight Phase: TaxiIn");

                    // The lookup is started without awaiting; the TaxiIn scheduled event below
                    // waits for its result.
                    this.FetchLocationAsync(ScheduledEventType.TaxiIn, booking.Id, flightData.Latitude, flightData.Longitude, (int)Math.Round(flightData.HeadingTrue));

                    var distance = 0.0;
                    if (flightState.TouchDownPosition is { } touchdownPosition)
                    {
                        distance = GreatCircleCalculator.GetDistance(touchdownPosition.Latitude, touchdownPosition.Longitude,
                            flightData.Latitude, flightData.Longitude);
                    }

                    flightState.FlightPhase = FlightPhase.TaxiIn;
                    // Taxi overspeed reports are suppressed for the rest of the rollout;
                    // DetectTaxiOverspeed lifts this once speed reaches 25 kt.
                    flightState.InhibitTaxiOverspeedOnTaxiIn = true;
                    // Landing distance is the great-circle distance from touchdown to this point,
                    // converted from nautical miles to feet at 6076.1154855643 ft per nm; without
                    // a touchdown position it is 0.
                    var landingEvent = CreateLandingFlightEvent(flightState, distance * 6076.1154855643d, flightData.FuelWeight, flightData.TotalWeight);
                    var taxiEvent = CreateTaxiInFlightEvent(flightState);

                    // Both events travel in one scheduled entry, so they are enqueued together
                    // after the landing lookup, with diversion details filled in.
                    flightState.AddEvent(ScheduledEventType.TaxiIn, [landingEvent, taxiEvent], TimeSpan.FromSeconds(0.2));
                }
            }
        }

        private static bool HasShutdown(FlightState flightState, FlightData flightData)
        {
            // Needs TaxiIn, every engine stopped and under 1 kt. An aircraft reporting no engines
            // passes the engine test, since All over an empty array is true.
            return flightState.FlightPhase == FlightPhase.TaxiIn && flightData.EngineRunning.All(e => !e) && flightData.GroundSpeed < 1;
        }

        private void ChangeStateShutdown(FlightState flightState, Booking? booking, FlightData flightData)
        {
            if (!HasShutdown(flightState, flightData))
            {
                return;
            }

            // Without a booking the stand lookup cannot run, so the phase stays TaxiIn.
            if (booking is null)
            {
                return;
            }

            Log.Info("Flight Phase: ArrivedAtGate");
            flightState.FlightPhase = FlightPhase.ArrivedAtGate;
            // Stopping flight time here fixes the value passed as the on-block FlightDuration
            // below; DetectTimerChange does not restart it because ArrivedAtGate counts as ended.
            flightState.StopFlightTime();

            this.FetchLocationAsync(ScheduledEventType.Shutdown, booking.Id, flightData.Latitude, flightData.Longitude, (int)Math.Round(flightData.HeadingTrue));

            // The on-block event waits in the scheduler until the shutdown lookup supplies its
            // stand.
            flightState.AddEvent(ScheduledEventType.Shutdown, CreateOnBlockFlightEvent(flightState, flightState.FlightTime, string.Empty, flightData.FuelWeight), TimeSpan.FromSeconds(0.2));
        }

        /// <summary>
        /// Keeps two clocks. Processing time runs whenever the sample is live: not paused, not
        /// slewing, connection up and no manual resume pending. Flight time additionally needs a
        /// phase between pushback and arrival at the gate.
        /// </summary>
        private void DetectTimerChange(FlightState flightState, FlightData flightData)
        {
            var shouldBePaused = flightData.IsPaused || flightData.IsSlewMode || flightState.IsConnectionLost || flightState.IsManualResumeRequired;

            // On the very first call both clocks are set up: processing time running unless this
            // sample should be paused, flight time stopped until a flight phase starts it.
            if (!flightState.IsInitialized)
            {
                Log.Debug("Initialize processing time");
                flightState.InitializeProcessingTime(!shouldBePaused);
                flightState.InitializeFlightTime(false);
            }

            if (shouldBePaused)
            {
                if (flightState.IsFlightProcessingTimeRunning)
                {
                    Log.Debug("Stop processing time");
                    flightState.StopProcessingTime();
                }

                if (flightState.IsFlightTimeRunning)
                {
                    Log.Debug("Stop flight time");
                    flightState.StopFlightTime();
                }
            }
            else
            {
                if (!flightState.IsFlightProcessingTimeRunning)
                {
                    Log.Debug("Start processing time");
                    flightState.StartProcessingTime();
                }

                // Flight time is only started here; resetting it to zero happens in
                // ChangeStatePushback.
                var isFlightStartedAndNotEnded = IsFlightStartedAndNotEnded(flightState.FlightPhase);
                if (!flightState.IsFlightTimeRunning && isFlightStartedAndNotEnded)
                {
                    Log.Debug("Start flight time");
                    flightState.StartFlightTime();
                }
            }
        }

        /// <summary>
        /// The aircraft counts as changed when addon name, name, type designator or livery differ
        /// from the current one. A sample without aircraft details never counts as a change, and
        /// with no current aircraft any non-null field counts as a difference.
        /// </summary>
        private static bool HasAircraftChanged(FlightState flightState, FlightData flightData)
        {
            if (flightData.Aircraft is null)
            {
                return false;
            }

            if (flightState.CurrentAircraft?.AddonName == flightData.Aircraft.AddonName &&
                flightState.CurrentAircraft?.Name == flightData.Aircraft.Name &&
                flightState.CurrentAircraft?.TypeDesignator == flightData.Aircraft.TypeDesignator &&
                flightState.CurrentAircraft?.Livery == flightData.Aircraft.Livery)
            {
                return false;
            }

            return true;
        }

        private void DetectAircraftChange(FlightState flightState, FlightData flightData)
        {
            // Boarding counts too, so the aircraft is recorded when boarding begins.
            if (!IsFlightStartedAndNotEnded(flightState.FlightPhase) && flightState.FlightPhase != FlightPhase.Boarding)
            {
                // Changes before Boarding and after arrival at the gate are ignored.
                return;
            }

            if (HasAircraftChanged(flightState, flightData))
            {
                Log.Info("Aircraft changed");
                // The event carries the previous aircraft only to set IsChange; the new aircraft
                // then becomes the current one.
                flightState.Events.Enqueue(CreateAircraftFlightEvent(flightState, flightState.CurrentAircraft, flightData.Aircraft));
                flightState.CurrentAircraft = flightData.Aircraft;
                // The ground offset is cleared so it is measured again for the new aircraft.
                flightState.AircraftGroundOffset = null;
            }
        }

        private static bool CanDetectDepartureStand(FlightState flightState)
        {
            // Matches only while boarding with no stand set yet, so the lookup runs once per
            // flight.
            return flightState is { FlightPhase: FlightPhase.Boarding, DepartureStand: null };
        }

        private void DetectDepartureStand(FlightState flightState, Booking? booking, FlightData flightData)
        {
            if (!CanDetectDepartureStand(flightState) || booking == null)
            {
                return;
            }

            // The placeholder is set before the lookup so the next sample does not start another
            // one; the DepartureParking handler overwrites it.
            flightState.DepartureStand = "unknown";
            this.FetchLocationAsync(ScheduledEventType.DepartureParking, booking.Id, flightData.Latitude, flightData.Longitude, (int)Math.Round(flightData.HeadingTrue));
            // The departure event is queued with an empty stand and completed by the handler once
            // the lookup result arrives.
            flightState.AddEvent(ScheduledEventType.DepartureParking, CreateDepartureParkingFlightEvent(flightState, string.Empty), TimeSpan.FromSeconds(0.2));
        }

        private void DetectFuelIncrease(FlightState flightState, FlightData flightData)
        {
            // The first in-flight sample has a previous sample from boarding, so a refuel between
            // boarding and pushback is compared too.
            if (!IsFlightStartedAndNotEnded(flightState.FlightPhase) || flightState.CurrentFlightData == null)
            {
                return;
            }

            // Fuel only burns once the flight is under way, so a rise of more than 10 kg between
            // two samples is fuel added.
            if (flightData.FuelWeight - flightState.CurrentFlightData.FuelWeight > 10)
            {
                flightState.Events.Enqueue(this.CreateFuelIncreaseFlightEvent(flightState, flightState.CurrentFlightData.FuelWeight, flightData.FuelWeight));
            }
        }

        private void DetectSlewMode(FlightState flightState, FlightData flightData)
        {
            if (!IsFlightStartedAndNotEnded(flightState.FlightPhase) || flightState.CurrentFlightData == null)
            {
                return;
            }

            // Slew and pause changes are reported in both directions; they run before the phase
            // gate in ProcessNewData, which skips transitions while either is on.
            if (flightState.CurrentFlightData.IsSlewMode != flightData.IsSlewMode)
            {
                flightState.Events.Enqueue(CreateSlewModeFlightEvent(flightState, flightData.IsSlewMode));
            }
        }

        private void DetectPause(FlightState flightState, FlightData flightData)
        {
            if (!IsFlightStartedAndNotEnded(flightState.FlightPhase) || flightState.CurrentFlightData == null)
            {
                return;
            }

            if (flightState.CurrentFlightData.IsPaused != flightData.IsPaused)
            {
                flightState.Events.Enqueue(CreatePauseFlightEvent(flightState, flightData.IsPaused));
            }
        }

        private void DetectSimulationRateChange(FlightState flightState, FlightData flightData)
        {
            if (!IsFlightStartedAndNotEnded(flightState.FlightPhase))
            {
                return;
            }

            var simulationRate = (decimal)Math.Round(flightData.SimRate, 5);
            // A reported rate of 0 is ignored and leaves CurrentSimRate unchanged, so returning to
            // the previous rate afterwards produces no event.
            if (flightState.CurrentSimRate == simulationRate || simulationRate == 0)
            {
                return;
            }

            flightState.CurrentSimRate = simulationRate;
            flightState.Events.Enqueue(CreateSimulationRateFlightEvent(flightState, simulationRate));
        }

        private void DetectEngineOnOff(FlightState flightState, FlightData flightData)
        {
            if (!IsFlightStartedAndNotEnded(flightState.FlightPhase))
            {
                return;
            }

            // Engines are compared by index with the previous sample and numbered from 1 in
            // events. Engines beyond the previous sample's array length are skipped, so engines
            // added between samples report nothing.
            for (var engine = 0; engine < flightData.EngineRunning.Length; engine++)
            {
                var previousFlightData = flightState.CurrentFlightData;
                if (previousFlightData != null)
                {
                    if (engine < previousFlightData.EngineRunning.Length && previousFlightData.EngineRunning[engine] != flightData.EngineRunning[engine])
                    {
                        flightState.Events.Enqueue(CreateEngineFlightEvent(flightState, engine + 1, flightData.EngineRunning[engine]));
                    }
                }
                else if (flightData.EngineRunning[engine])
                {
                    // special case for initial event
                    flightState.Events.Enqueue(CreateEngineFlightEvent(flightState, engine + 1, flightData.EngineRunning[engine]));
                }
            }
        }

        /// <summary>
        /// Reports taxiing at 30 kt or more as a start event and a later end event carrying the
        /// peak speed. Example: 31, 35, 33, 28 kt gives a start at 31 and an end at 28 with maximum
        /// 35. In TaxiOut the start is delayed 5 s through the scheduler; in TaxiIn it is enqueued
        /// at once.
        /// </summary>
        private void DetectTaxiOverspeed(FlightState flightState, FlightData flightData)
        {
            if (flightState.FlightPhase == FlightPhase.TaxiIn && flightData.GroundSpeed <= 25)
            {
                // continue TaxiOverspeed monitoring when 25 kts is reached
                flightState.InhibitTaxiOverspeedOnTaxiIn = false;
            }

            // Runs only in TaxiOut, and in TaxiIn once the post-landing inhibit has been lifted.
            if (flightState.FlightPhase != FlightPhase.TaxiOut && (flightState.FlightPhase != FlightPhase.TaxiIn || flightState.InhibitTaxiOverspeedOnTaxiIn))
            {
                return;
            }

            if (flightData.GroundSpeed >= 30)
            {
                // The start event is written only for the first sample of an overspeed; the peak
                // below is updated on every one.
                if (flightState.CurrentMaxTaxiOverspeed == null)
                {
                    var flightEvent = CreateTaxiOverspeedFlightEvent(flightState, true, flightData.GroundSpeed, null);
                    if (flightState.FlightPhase == FlightPhase.TaxiOut)
                    {
                        flightState.AddEvent(ScheduledEventType.TaxiOverspeed, flightEvent, TimeSpan.FromSeconds(5));
                    }
                    else
                    {
                        flightState.Events.Enqueue(flightEvent);
                    }
                }

                // Null means no overspeed is in progress; any value means an end event is still
                // owed.
                flightState.CurrentMaxTaxiOverspeed = Math.Max(flightState.CurrentMaxTaxiOverspeed ?? 0, flightData.GroundSpeed);
            }
            else
            {
                // The end event is written on the first sample back under 30 kt and clears the
                // peak for the next overspeed.
                if (flightState.CurrentMaxTaxiOverspeed != null)
                {
                    flightState.Events.Enqueue(CreateTaxiOverspeedFlightEvent(flightState, false, flightData.GroundSpeed, flightState.CurrentMaxTaxiOverspeed));
                    flightState.CurrentMaxTaxiOverspeed = null;
                }
            }
        }

        /// <summary>
        /// The peak detectors keep running maxima during the flight phases; nothing in this service
        /// resets them, and each starts from 0 when unset.
        /// </summary>
        private void DetectThrottlePeak(FlightState flightState, FlightData flightData)
        {
            if (!IsFlightStartedAndNotEnded(flightState.FlightPhase))
            {
                return;
            }

            flightState.CurrentMaxThrottlePct = Math.Max(flightState.CurrentMaxThrottlePct ?? 0, flightData.ThrottleLeverPositionPercent);
        }

        private void DetectBankAnglePeak(FlightState flightState, FlightData flightData)
        {
            if (!IsFlightStartedAndNotEnded(flightState.FlightPhase))
            {
                return;
            }

            // Roll is taken as an absolute value, so left and right bank count alike.
            flightState.CurrentMaxBankAngleDeg = Math.Max(flightState.CurrentMaxBankAngleDeg ?? 0, Math.Abs(flightData.Roll));
        }

        private void DetectReverseThrustPeak(FlightState flightState, FlightData flightData)
        {
            if (!IsFlightStartedAndNotEnded(flightState.FlightPhase))
            {
                return;
            }

            flightState.CurrentMaxReverseThrustPct = Math.Max(flightState.CurrentMaxReverseThrustPct ?? 0, flightData.ReverseThrustPercent);
        }

        private void DetectSpeedbrakePeak(FlightState flightState, FlightData flightData)
        {
            if (!IsFlightStartedAndNotEnded(flightState.FlightPhase))
            {
                return;
            }

            flightState.CurrentMaxSpeedbrakePct = Math.Max(flightState.CurrentMaxSpeedbrakePct ?? 0, flightData.SpeedbrakeDeployedPercent);
        }

        private void DetectAutopilot(FlightState flightState, FlightData flightData)
        {
            if (!IsFlightStartedAndNotEnded(flightState.FlightPhase) || flightState.CurrentFlightData == null)
            {
                return;
            }

            if (flightState.CurrentFlightData.AutopilotEngaged != flightData.AutopilotEngaged)
            {
                // Autopilot and autothrottle events carry the corrected height and the indicated
                // airspeed at the moment of change.
                var groundAltitude = GetAltitudeAboveGround(flightState, flightData);
                flightState.Events.Enqueue(CreateAutopilotFlightEvent(flightState, flightData.AutopilotEngaged, groundAltitude, flightData.IndicatedAirspeed));
            }
        }

        private void DetectAutothrottle(FlightState flightState, FlightData flightData)
        {
            if (!IsFlightStartedAndNotEnded(flightState.FlightPhase) || flightState.CurrentFlightData == null)
            {
                return;
            }

            if (flightState.CurrentFlightData.AutothrottleEngaged != flightData.AutothrottleEngaged)
            {
                var groundAltitude = GetAltitudeAboveGround(flightState, flightData);
                flightState.Events.Enqueue(CreateAutothrottleFlightEvent(flightState, flightData.AutothrottleEngaged, groundAltitude, flightData.IndicatedAirspeed));
            }
        }

        private void DetectApu(FlightState flightState, FlightData flightData)
        {
            if (!IsFlightStartedAndNotEnded(flightState.FlightPhase) || flightState.CurrentFlightData == null)
            {
                return;
            }

            // The APU event records only the new state.
            if (flightState.CurrentFlightData.ApuRunning != flightData.ApuRunning)
            {
                flightState.Events.Enqueue(CreateApuFlightEvent(flightState, flightData.ApuRunning));
            }
        }

        private void DetectGear(FlightState flightState, FlightData flightData)
        {
            if (!IsFlightStartedAndNotEnded(flightState.FlightPhase) || flightState.CurrentFlightData == null)
            {
                return;
            }

            // Gear events fire only on a change from the previous sample; a sample with the same
            // gear state writes nothing.
            var isGearDown = flightState.CurrentFlightData.IsGearDown;
            var groundAltitude = GetAltitudeAboveGround(flightState, flightData);

            if (isGearDown && !flightData.IsGearDown)
            {
                flightState.Events.Enqueue(this.CreateGearUpFlightEvent(flightState, flightData.IsOnGround, groundAltitude, flightData.IndicatedAirspeed));
            }
            else if (!isGearDown && flightData.IsGearDown)
            {
                flightState.Events.Enqueue(this.CreateGearDownFlightEvent(flightState, flightData.IsOnGround, groundAltitude, flightData.IndicatedAirspeed));
            }
        }

        private void DetectFlaps(FlightState flightState, FlightData flightData)
        {
            if (!IsFlightStartedAndNotEnded(flightState.FlightPhase) || flightState.CurrentFlightData == null)
            {
                return;
            }

            if (flightState.CurrentFlightData.Flaps == flightData.Flaps)
            {
                return;
            }

            // Warns when the flap index is outside the current aircraft's detent list: with 5
            // detents, positions 0–4 are known and 5 triggers the warning. The event is still
            // written.
            if (flightState.CurrentAircraft?.Addon?.FlapPositions is { } flapPositions && flightData.Flaps + 1 > flapPositions.Length)
            {
                Log.Warn($"Flap position {flightData.Flaps} higher than known flap detents ({flapPositions.Length})");
            }

            // The flap name comes from the addon of this sample's aircraft, while the detent check
            // above reads the current aircraft.
            var flapsEvent = this.CreateFlapsFlightEvent(flightState, flightData.Flaps, this.addonService.GetFlapsName(flightData.Flaps, flightData.Aircraft?.Addon), flightData.IsOnGround, GetAltitudeAboveGround(flightState, flightData), flightData.IndicatedAirspeed);
            if (flightData.IsOnGround)
            {
                // on ground, hide flaps when XPlane slowly adjusts flaps during taxi
                flightState.AddEvent(ScheduledEventType.Flaps, flapsEvent, TimeSpan.FromSeconds(2));
            }
            else
            {
                flightState.Events.Enqueue(flapsEvent);
            }
        }

        private void DetectLights(FlightState flightState, FlightData flightData)
        {
            // Lights are watched in more phases than the other detectors, including Boarding and
            // after arrival at the gate.
            if (flightState.FlightPhase is FlightPhase.OnBlocks or FlightPhase.Arrived or FlightPhase.Crashed)
            {
                return;
            }

            if (flightState.CurrentFlightData is not { } previous)
            {
                return;
            }

            // One event records the full light state whenever any single light changes.
            if (previous.LightsTaxi != flightData.LightsTaxi ||
                previous.LightsLanding != flightData.LightsLanding ||
                previous.LightsBeacon != flightData.LightsBeacon ||
                previous.LightsStrobe != flightData.LightsStrobe ||
                previous.LightsNav != flightData.LightsNav ||
                previous.LightsLogo != flightData.LightsLogo ||
                previous.LightsWing != flightData.LightsWing ||
                previous.LightsRunwayTurnoff != flightData.LightsRunwayTurnoff)
            {
                flightState.Events.Enqueue(CreateLightsFlightEvent(flightState, flightData));
            }
        }

        private void DetectDoors(FlightState flightState, FlightData flightData)
        {
            // Door changes are handled in every phase but only act in Boarding, ArrivedAtGate and
            // Deboarding. An opening starts a timing on the processing clock only when none is
            // running, and the matching close ends it with its duration. Example: opened at
            // processing time 05:00 and closed at 17:30 gives a completed boarding of 12:30.
            if (flightState.CurrentFlightData is not { } previous)
            {
                return;
            }

            var wasOpen = previous.IsAnyDoorOpen;
            var isOpen = flightData.IsAnyDoorOpen;

            if (wasOpen == isOpen)
            {
                return;
            }

            if (isOpen)
            {
                // Opening a door during Boarding starts the boarding timer; a door that opens
                // again while it runs is ignored.
                if (flightState.FlightPhase == FlightPhase.Boarding && flightState.BoardingStartedAt == null)
                {
                    Log.Info("Door opened — boarding started");
                    flightState.BoardingStartedAt = flightState.FlightProcessingTime;
                    flightState.Events.Enqueue(this.CreateBoardingFlightEvent(flightState, false, null));
                }
                else if (flightState.FlightPhase is FlightPhase.ArrivedAtGate or FlightPhase.Deboarding && flightState.DeboardingStartedAt == null)
                {
                    Log.Info("Door opened — deboarding started");
                    flightState.DeboardingStartedAt = flightState.FlightProcessingTime;
                    flightState.Events.Enqueue(this.CreateDeboardingFlightEvent(flightState, false, null));
                }
            }
            else
            {
                // A boarding still open at pushback or taxi-out is closed by those transitions
                // instead.
                if (flightState.FlightPhase == FlightPhase.Boarding && flightState.BoardingStartedAt is { } boardingStartedAt)
                {
                    var boardingDuration = flightState.FlightProcessingTime - boardingStartedAt;
                    Log.Info($"Door closed — boarding complete, duration={boardingDuration}");
                    flightState.Events.Enqueue(this.CreateBoardingFlightEvent(flightState, true, boardingDuration));
                    flightState.BoardingStartedAt = null;
                }
                else if (flightState.FlightPhase is FlightPhase.ArrivedAtGate or FlightPhase.Deboarding && flightState.DeboardingStartedAt is { } deboardingStartedAt)
                {
                    var deboardingDuration = flightState.FlightProcessingTime - deboardingStartedAt;
                    Log.Info($"Door closed — deboarding complete, duration={deboardingDuration}");
                    flightState.Events.Enqueue(this.CreateDeboardingFlightEvent(flightState, true, deboardingDuration));
                    flightState.DeboardingStartedAt = null;
                }
            }
        }

        /// <summary>
        /// Event factories stamp each event with the current UTC time and flight time, so a delayed
        /// event keeps the time it was created, not the time the scheduler releases it.
        /// </summary>
        private CrashFlightEvent CreateCrashFlightEvent(FlightState flightState)
        {
            return new CrashFlightEvent
            {
                Timestamp = this.timeService.GetDateTimeNowUtc(),
                FlightTime = flightState.FlightTime,
            };
        }

        private SystemFlightEvent CreateSystemFlightEvent(FlightState flightState)
        {
            return new SystemFlightEvent
            {
                Timestamp = this.timeService.GetDateTimeNowUtc(),
                FlightTime = flightState.FlightTime,
                OperatingSystem = RuntimeInformation.OSDescription,
                IxlaZaVersion = this.versionService.ConnectVersion,
            };
        }

        private SimulatorFlightEvent CreateSimulatorFlightEvent(FlightState flightState, FlightData flightData)
        {
            return new SimulatorFlightEvent
            {
                Timestamp = this.timeService.GetDateTimeNowUtc(),
                FlightTime = flightState.FlightTime,
                Connection = flightData.Connection,
                Simulator = GetSimulatorName(flightData.FlightSimulator),
            };
        }

        /// <summary>
        /// IsChange is false for the first aircraft of the flight, recorded at boarding, and true
        /// for any later change.
        /// </summary>
        private AircraftFlightEvent CreateAircraftFlightEvent(FlightState flightState, AircraftInfo? previousAircraft, AircraftInfo aircraft)
        {
            return new AircraftFlightEvent
            {
                Timestamp = this.timeService.GetDateTimeNowUtc(),
                FlightTime = flightState.FlightTime,
                AddonName = aircraft.AddonName,
                Name = aircraft.Name,
                TypeDesignator = aircraft.TypeDesignator,
                Livery = aircraft.Livery,
                IsChange = previousAircraft != null,
            };
        }

        private DepartureParkingFlightEvent CreateDepartureParkingFlightEvent(FlightState flightState, string stand)
        {
            return new DepartureParkingFlightEvent
            {
                Timestamp = this.timeService.GetDateTimeNowUtc(),
                FlightTime = flightState.FlightTime,
                Stand = stand,
            };
        }

        private PushbackFlightEvent CreatePushbackFlightEvent(FlightState flightState, double fuelWeight)
        {
            return new PushbackFlightEvent
            {
                Timestamp = this.timeService.GetDateTimeNowUtc(),
                FlightTime = flightState.FlightTime,
                FuelWeight = fuelWeight,
            };
        }

        private TaxiOutFlightEvent CreateTaxiOutFlightEvent(FlightState flightState)
        {
            return new TaxiOutFlightEvent
            {
                Timestamp = this.timeService.GetDateTimeNowUtc(),
                FlightTime = flightState.FlightTime,
            };
        }

        private TaxiOverspeedFlightEvent CreateTaxiOverspeedFlightEvent(FlightState flightState, bool isOverspeed, double groundSpeed, double? maxGroundSpeed)
        {
            return new TaxiOverspeedFlightEvent
            {
                Timestamp = this.timeService.GetDateTimeNowUtc(),
                FlightTime = flightState.FlightTime,
                IsOverspeed = isOverspeed,
                GroundSpeed = groundSpeed,
                MaxGroundSpeed = maxGroundSpeed,
            };
        }

        private TakeOffFlightEvent CreateTakeOffFlightEvent(FlightState flightState, double fuelWeight, double totalWeight)
        {
            return new TakeOffFlightEvent
            {
                Timestamp = this.timeService.GetDateTimeNowUtc(),
                FlightTime = flightState.FlightTime,
                FuelWeight = fuelWeight,
                TotalWeight = totalWeight,
            };
        }

        /// <summary>
        /// Liftoff, cruise and step-climb events take their time from a stored sample instead of
        /// the clock, so they are backdated to the moment the condition began.
        /// </summary>
        private static LiftOffFlightEvent CreateLiftOffFlightEvent(DateTime timestamp, TimeSpan flightTime, double pitch, double maxPitch, double roll, double indicatedAirSpeed)
        {
            return new LiftOffFlightEvent
            {
                Timestamp = timestamp,
                FlightTime = flightTime,
                Pitch = pitch,
                MaxPitch = maxPitch,
                Roll = roll,
                IndicatedAirSpeed = indicatedAirSpeed
            };
        }

        private RejectedTakeOffFlightEvent CreateRejectedTakeoffFlightEvent(FlightState flightState)
        {
            return new RejectedTakeOffFlightEvent
            {
                Timestamp = this.timeService.GetDateTimeNowUtc(),
                FlightTime = flightState.FlightTime,
            };
        }

        private GearFlightEvent CreateGearUpFlightEvent(FlightState flightState, bool isOnGround, double groundAltitude, double indicatedAirSpeed)
        {
            return new GearFlightEvent
            {
                Timestamp = this.timeService.GetDateTimeNowUtc(),
                FlightTime = flightState.FlightTime,
                IsGearDown = false,
                IsOnGround = isOnGround,
                GroundAltitude = groundAltitude,
                IndicatedAirSpeed = indicatedAirSpeed,
            };
        }

        private GearFlightEvent CreateGearDownFlightEvent(FlightState flightState, bool isOnGround, double groundAltitude, double indicatedAirSpeed)
        {
            return new GearFlightEvent
            {
                Timestamp = this.timeService.GetDateTimeNowUtc(),
                FlightTime = flightState.FlightTime,
                IsGearDown = true,
                IsOnGround = isOnGround,
                GroundAltitude = groundAltitude,
                IndicatedAirSpeed = indicatedAirSpeed,
            };
        }

        private AutopilotFlightEvent CreateAutopilotFlightEvent(FlightState flightState, bool isAutopilotOn, double groundAltitude, double indicatedAirSpeed)
        {
            return new AutopilotFlightEvent
            {
                Timestamp = this.timeService.GetDateTimeNowUtc(),
                FlightTime = flightState.FlightTime,
                IsAutopilotOn = isAutopilotOn,
                GroundAltitude = groundAltitude,
                IndicatedAirSpeed = indicatedAirSpeed,
            };
        }

        private AutothrottleFlightEvent CreateAutothrottleFlightEvent(FlightState flightState, bool isAutothrottleOn, double groundAltitude, double indicatedAirSpeed)
        {
            return new AutothrottleFlightEvent
            {
                Timestamp = this.timeService.GetDateTimeNowUtc(),
                FlightTime = flightState.FlightTime,
                IsAutothrottleOn = isAutothrottleOn,
                GroundAltitude = groundAltitude,
                IndicatedAirSpeed = indicatedAirSpeed,
            };
        }

        private ApuFlightEvent CreateApuFlightEvent(FlightState flightState, bool isApuOn)
        {
            return new ApuFlightEvent
            {
                Timestamp = this.timeService.GetDateTimeNowUtc(),
                FlightTime = flightState.FlightTime,
                IsApuOn = isApuOn,
            };
        }

        private FlapsFlightEvent CreateFlapsFlightEvent(FlightState flightState, int flapsPosition, string flapsName, bool isOnGround, double groundAltitude, double indicatedAirSpeed)
        {
            return new FlapsFlightEvent
            {
                Timestamp = this.timeService.GetDateTimeNowUtc(),
                FlightTime = flightState.FlightTime,
                FlapsPosition = flapsPosition,
                FlapsName = flapsName,
                IsOnGround = isOnGround,
                GroundAltitude = groundAltitude,
                IndicatedAirspeed = indicatedAirSpeed,
            };
        }

        private EngineFlightEvent CreateEngineFlightEvent(FlightState flightState, int engine, bool isOn)
        {
            return new EngineFlightEvent
            {
                Timestamp = this.timeService.GetDateTimeNowUtc(),
                FlightTime = flightState.FlightTime,
                EngineNumber = engine,
                IsEngineOn = isOn,
            };
        }

        private ClimbFlightEvent CreateClimbFlightEvent(FlightState flightState, double pitch, double roll, double indicatedAirSpeed)
        {
            return new ClimbFlightEvent
            {
                Timestamp = this.timeService.GetDateTimeNowUtc(),
                FlightTime = flightState.FlightTime,
                Pitch = pitch,
                Roll = roll,
                IndicatedAirspeed = indicatedAirSpeed,
            };
        }

        private static CruiseFlightEvent CreateCruiseFlightEvent(DateTime timestamp, TimeSpan flightTime, double indicatedAltitude, double pitch, double indicatedAirSpeed)
        {
            return new CruiseFlightEvent
            {
                Timestamp = timestamp,
                FlightTime = flightTime,
                IndicatedAltitude = indicatedAltitude,
                Pitch = pitch,
                IndicatedAirspeed = indicatedAirSpeed,
            };
        }

        private static StepClimbFlightEvent CreateStepClimbFlightEvent(DateTime timestamp, TimeSpan flightTime, double indicatedAltitude, double pitch, double indicatedAirSpeed)
        {
            return new StepClimbFlightEvent
            {
                Timestamp = timestamp,
                FlightTime = flightTime,
                IndicatedAltitude = indicatedAltitude,
                Pitch = pitch,
                IndicatedAirspeed = indicatedAirSpeed,
            };
        }

        private DescentFlightEvent CreateDescentFlightEvent(FlightState flightState)
        {
            return new DescentFlightEvent
            {
                Timestamp = this.timeService.GetDateTimeNowUtc(),
                FlightTime = flightState.FlightTime,
            };
        }

        private ApproachFlightEvent CreateApproachFlightEvent(FlightState flightState)
        {
            return new ApproachFlightEvent
            {
                Timestamp = this.timeService.GetDateTimeNowUtc(),
                FlightTime = flightState.FlightTime,
            };
        }

        private FinalApproachFlightEvent CreateFinalApproachFlightEvent(FlightState flightState, double indicatedAirSpeed)
        {
            return new FinalApproachFlightEvent
            {
                Timestamp = this.timeService.GetDateTimeNowUtc(),
                FlightTime = flightState.FlightTime,
                IndicatedAirspeed = indicatedAirSpeed,
            };
        }

        private TouchDownFlightEvent CreateTouchDownFlightEvent(FlightState flightState, List<LandingDataItem> landingData)
        {
            return new TouchDownFlightEvent
            {
                Timestamp = this.timeService.GetDateTimeNowUtc(),
                FlightTime = flightState.FlightTime,
                LandingData = landingData,
            };
        }

        private BounceFlightEvent CreateBounceFlightEvent(FlightState flightState, double verticalSpeed, double verticalAcceleration, bool isGearDown, double pitch, double roll, double indicatedAirSpeed)
        {
            return new BounceFlightEvent
            {
                Timestamp = this.timeService.GetDateTimeNowUtc(),
                FlightTime = flightState.FlightTime,
                VerticalSpeed = verticalSpeed,
                VerticalAcceleration = verticalAcceleration,
                IsGearDown = isGearDown,
                Pitch = pitch,
                Roll = roll,
                IndicatedAirspeed = indicatedAirSpeed,
            };
        }

        private GoAroundFlightEvent CreateGoAroundFlightEvent(FlightState flightState)
        {
            return new GoAroundFlightEvent
            {
                Timestamp = this.timeService.GetDateTimeNowUtc(),
                FlightTime = flightState.FlightTime,
            };
        }

        /// <summary>
        /// Diversion fields start empty; the TaxiIn handler fills them from the landing lookup.
        /// </summary>
        private LandingFlightEvent CreateLandingFlightEvent(FlightState flightState, double landingDistanceFeet, double fuelWeight, double totalWeight, string? diversionAirport = null, double? diversionDistance = null)
        {
            return new LandingFlightEvent
            {
                Timestamp = this.timeService.GetDateTimeNowUtc(),
                FlightTime = flightState.FlightTime,
                LandingDistanceFeet = landingDistanceFeet,
                FuelWeight = fuelWeight,
                TotalWeight = totalWeight,
                DiversionAirport = diversionAirport,
                DiversionDistance = diversionDistance,
            };
        }

        private TaxiInFlightEvent CreateTaxiInFlightEvent(FlightState flightState)
        {
            return new TaxiInFlightEvent
            {
                Timestamp = this.timeService.GetDateTimeNowUtc(),
                FlightTime = flightState.FlightTime,
            };
        }

        /// <summary>
        /// FlightDuration is the flight time at shutdown, read after the flight clock has been
        /// stopped.
        /// </summary>
        private OnBlockFlightEvent CreateOnBlockFlightEvent(FlightState flightState, TimeSpan flightDuration, string stand, double fuelWeight)
        {
            return new OnBlockFlightEvent
            {
                Timestamp = this.timeService.GetDateTimeNowUtc(),
                FlightTime = flightState.FlightTime,
                FlightDuration = flightDuration,
                Stand = stand,
                FuelWeight = fuelWeight,
            };
        }

        private PauseFlightEvent CreatePauseFlightEvent(FlightState flightState, bool isPaused)
        {
            return new PauseFlightEvent
            {
                Timestamp = this.timeService.GetDateTimeNowUtc(),
                FlightTime = flightState.FlightTime,
                IsPaused = isPaused,
            };
        }

        private FuelIncreaseFlightEvent CreateFuelIncreaseFlightEvent(FlightState flightState, double fuelWeightFrom, double fuelWeightTo)
        {
            return new FuelIncreaseFlightEvent
            {
                Timestamp = this.timeService.GetDateTimeNowUtc(),
                FlightTime = flightState.FlightTime,
                FuelWeightFrom = fuelWeightFrom,
                FuelWeightTo = fuelWeightTo,
            };
        }

        private OverspeedFlightEvent CreateOverspeedFlightEvent(FlightState flightState, bool isOverspeed, double maxSpeed)
        {
            return new OverspeedFlightEvent
            {
                Timestamp = this.timeService.GetDateTimeNowUtc(),
                FlightTime = flightState.FlightTime,
                IsOverspeed = isOverspeed,
                MaxSpeed = maxSpeed,
            };
        }

        private SimulationRateFlightEvent CreateSimulationRateFlightEvent(FlightState flightState, decimal simulationRate)
        {
            return new SimulationRateFlightEvent
            {
                Timestamp = this.timeService.GetDateTimeNowUtc(),
                FlightTime = flightState.FlightTime,
                SimulationRate = simulationRate,
            };
        }

        private SlewModeFlightEvent CreateSlewModeFlightEvent(FlightState flightState, bool isSlewMode)
        {
            return new SlewModeFlightEvent
            {
                Timestamp = this.timeService.GetDateTimeNowUtc(),
                FlightTime = flightState.FlightTime,
                IsSlewMode = isSlewMode,
            };
        }

        private StallFlightEvent CreateStallFlightEvent(FlightState flightState, bool isStall, double minSpeed)
        {
            return new StallFlightEvent
            {
                Timestamp = this.timeService.GetDateTimeNowUtc(),
                FlightTime = flightState.FlightTime,
                IsStall = isStall,
                MinSpeed = minSpeed,
            };
        }

        private LightsFlightEvent CreateLightsFlightEvent(FlightState flightState, FlightData flightData)
        {
            return new LightsFlightEvent
            {
                Timestamp = this.timeService.GetDateTimeNowUtc(),
                FlightTime = flightState.FlightTime,
                LightsTaxi = flightData.LightsTaxi,
                LightsLanding = flightData.LightsLanding,
                LightsBeacon = flightData.LightsBeacon,
                LightsStrobe = flightData.LightsStrobe,
                LightsNav = flightData.LightsNav,
                LightsLogo = flightData.LightsLogo,
                LightsWing = flightData.LightsWing,
                LightsRunwayTurnoff = flightData.LightsRunwayTurnoff,
            };
        }

        private BoardingFlightEvent CreateBoardingFlightEvent(FlightState flightState, bool isBoardingComplete, TimeSpan? boardingDuration)
        {
            return new BoardingFlightEvent
            {
                Timestamp = this.timeService.GetDateTimeNowUtc(),
                FlightTime = flightState.FlightTime,
                IsBoardingComplete = isBoardingComplete,
                BoardingDuration = boardingDuration,
            };
        }

        private DeboardingFlightEvent CreateDeboardingFlightEvent(FlightState flightState, bool isDeboardingComplete, TimeSpan? deboardingDuration)
        {
            return new DeboardingFlightEvent
            {
                Timestamp = this.timeService.GetDateTimeNowUtc(),
                FlightTime = flightState.FlightTime,
                IsDeboardingComplete = isDeboardingComplete,
                DeboardingDuration = deboardingDuration,
            };
        }

        /// <summary>
        /// Height above ground corrected by the measured ground offset, so a parked aircraft reads
        /// about 0; without an offset the raw reading is used.
        /// </summary>
        private static double GetAltitudeAboveGround(FlightState flightState, FlightData flightData)
        {
            return flightData.AltitudeAboveGround - (flightState.AircraftGroundOffset ?? 0);
        }

        private static string GetSimulatorName(FlightSimulator flightSimulator)
        {
            // An unlisted value throws ArgumentOutOfRangeException out of the boarding step that
            // builds the simulator event.
            return flightSimulator switch
            {
                FlightSimulator.Unknown => "Unknown",
                FlightSimulator.MicrosoftFlightSimulator2004 => "Microsoft Flight Simulator 2004",
                FlightSimulator.MicrosoftFlightSimulatorXRtm => "Microsoft Flight Simulator X RTM",
                FlightSimulator.MicrosoftFlightSimulatorXSp1 => "Microsoft Flight Simulator X SP1",
                FlightSimulator.MicrosoftFlightSimulatorXSp2 => "Microsoft Flight Simulator X SP2",
                FlightSimulator.MicrosoftFlightSimulatorXAccelerationPack => "Microsoft Flight Simulator X Acceleration Pack",
                FlightSimulator.MicrosoftFlightSimulatorXSteamEdition => "Microsoft Flight Simulator X Steam Edition",
                FlightSimulator.MicrosoftFlightSimulator2020 => "Microsoft Flight Simulator 2020",
                FlightSimulator.MicrosoftFlightSimulator2024 => "Microsoft Flight Simulator 2024",
                FlightSimulator.Prepar3Dv1 => "Prepar3D v1",
                FlightSimulator.Prepar3Dv2 => "Prepar3D v2",
                FlightSimulator.Prepar3Dv3 => "Prepar3D v3",
                FlightSimulator.Prepar3Dv4 => "Prepar3D v4",
                FlightSimulator.Prepar3Dv5 => "Prepar3D v5",
                FlightSimulator.Prepar3Dv6 => "Prepar3D v6",
                FlightSimulator.XPlane10 => "X-Plane 10",
                FlightSimulator.XPlane11 => "X-Plane 11",
                FlightSimulator.XPlane12 => "X-Plane 12",
                _ => throw new ArgumentOutOfRangeException(nameof(flightSimulator), flightSimulator, "Unknown simulator"),
            };
        }

        /// <summary>
        /// Started means past Boarding; ended covers ArrivedAtGate, Deboarding, Arrived and
        /// Crashed. Pushback through TaxiIn, including GoAround, count as in flight, which is when
        /// the change detectors and the flight clock run.
        /// </summary>
        private static bool IsFlightStartedAndNotEnded(FlightPhase flightPhase)
        {
            var notStarted = flightPhase is FlightPhase.OnBlocks or FlightPhase.Boarding;
            var ended = flightPhase is FlightPhase.ArrivedAtGate or FlightPhase.Deboarding or FlightPhase.Arrived or FlightPhase.Crashed;

            return !(notStarted || ended);
        }

        /// <summary>
        /// A stand result matches an airport when either id is set; GetAirportSource reports which
        /// one, preferring the world id when both are set.
        /// </summary>
        private static bool HasAirportMatch(NearestAirportStand stand)
        {
            return stand.WorldAirportId.HasValue || stand.AirportId.HasValue;
        }

        private static string GetAirportSource(NearestAirportStand stand)
        {
            if (stand.WorldAirportId.HasValue)
            {
                return "world";
            }

            if (stand.AirportId.HasValue)
            {
                return "regular";
            }

            return "none";
        }

        /// <summary>
        /// Divides distance by speed and returns the quotient as hours. Speeds of zero or less and
        /// quotients of 1000 or more give zero. Example: 240 at 480 gives 0.5, that is 30 minutes.
        /// Double division by zero yields infinity or NaN rather than throwing, so the speed check
        /// after it still returns zero.
        /// </summary>
        private static TimeSpan GetTime(double distance, double speed)
        {
            var minutes = distance / speed;

            if (speed <= 0)
            {
                return TimeSpan.Zero;
            }

            if (minutes >= 1000)
            {
                return TimeSpan.Zero;
            }

            return TimeSpan.FromHours(minutes);
        }

        private static string? LocationEventName(ScheduledEventType eventType)
        {
            // Event name sent with each lookup; other event types send null.
            return eventType switch
            {
                ScheduledEventType.DepartureParking => "departure",
                ScheduledEventType.TaxiIn => "landing",
                ScheduledEventType.Shutdown => "shutdown",
                _ => null,
            };
        }

        /// <summary>
        /// Clears any earlier result for this event type first, so the waiting handler only picks
        /// up an answer from this lookup, then starts with 3 retries allowed after the first
        /// attempt.
        /// </summary>
        private async Task FetchLocationAsync(ScheduledEventType eventType, int bookingId, double latitude, double longitude, int heading)
        {
            this.nearestAirportStandResponses.TryRemove(eventType, out _);

            await this.FetchLocationAsync(3, eventType, bookingId, latitude, longitude, heading);
        }

        /// <summary>
        /// Tries the lookup and stores the response on success. On failure with retries left it
        /// tries again, at once after a timeout and after 10 s for other errors; when
        /// remainingCount is 0 it stores null so the waiting handler proceeds. Starting from 3 that
        /// is up to four attempts: 3, 2, 1, 0.
        /// </summary>
        private async Task FetchLocationAsync(int remainingCount, ScheduledEventType eventType, int bookingId, double latitude, double longitude, int heading)
        {
            try
            {
                var response = await this.locationService.GetNearestAirportStand(bookingId, latitude, longitude, heading, LocationEventName(eventType));

                // Storing the result is what lets the scheduled handler's TryRemove succeed.
                this.nearestAirportStandResponses[eventType] = response;
            }
            catch (Exception ex)
            {
                if (remainingCount <= 0)
                {
                    // The null marker makes the handler log a missing response and continue with
                    // an unknown or empty stand.
                    this.nearestAirportStandResponses[eventType] = null;
                    Log.Warn("Error fetching location", ex);
                }
                else
                {
                    if (ex is ApiException { RequestError: ApiRequestError.Timeout })
                    {
                        Log.Info("Timeout fetching location, trying again");
                    }
                    else
                    {
                        Log.Info("Error fetching location, trying again");
                        await Task.Delay(TimeSpan.FromSeconds(10));
                    }

                    // The prefix decrement passes the reduced count, so each retry has one fewer
                    // left.
                    await this.FetchLocationAsync(--remainingCount, eventType, bookingId, latitude, longitude, heading);
                }
            }
        }
    }
}
