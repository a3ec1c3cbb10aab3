/*
 * Runs one simulator session. A connection loop reconnects every 5 seconds while disconnected, and
 * a data loop polls the simulator, passes each sample to the flight data processing service and
 * sends position reports for the active booking. StartFlight, RestoreFlight, ResumeFlight and
 * EndFlight set the pilot, booking and FlightState that the data loop reads on each tick. Loss and
 * return of the connection are recorded as events in FlightState. A return far from the last known
 * position pauses processing until ResumeFlight is called. DataChanged is raised whenever a call
 * or tick may have changed the events or the flight phase.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using IxlaZa.Core.Converters;
using IxlaZa.Core.Helpers;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Api;
using IxlaZa.Core.Models.Enums;
using IxlaZa.Core.Models.Events;
using IxlaZa.Core.Models.FlightEvents;

namespace IxlaZa.Core.Services
{
    public class SimulatorDataService : ISimulatorDataService
    {
        private static readonly ILog Log =
            LogManager.GetLogger(typeof(SimulatorDataService));

        private readonly ISimulatorConnectionService simulatorConnectionService;
        private readonly IApiClientV1 apiClientV1;
        private readonly IFlightDataProcessingService flightDataProcessingService;
        private readonly IPositionReportConverter positionReportConverter;
        private readonly ITimeService timeService;
        private readonly TimeProvider timeProvider;
        private readonly ISettingsService settingsService;

        private Pilot activePilot;
        private Booking activeFlight;
        /// <summary>
        /// Holds the latest sample taken while no booking is active, which CanStartFlight checks.
        /// It is not updated while a flight is active, and every start, restore and end clears it.
        /// </summary>
        private FlightData flightDataStartConditions;
        /// <summary>
        /// UTC time of the last report send, used by CanSendPositionReport to space reports; null
        /// lets the next eligible tick send at once.
        /// </summary>
        private DateTime? lastPosReportSendTime;

        public event EventHandler<SimulatorDataEventArgs> DataChanged;
        public FlightState FlightState { get; private set; }

        public SimulatorDataService(
            ISimulatorConnectionService simulatorConnectionService,
            IApiClientV1 apiClientV1,
            IFlightDataProcessingService flightDataProcessingService,
            IPositionReportConverter positionReportConverter,
            ITimeService timeService,
            TimeProvider timeProvider,
            ISettingsService settingsService)
        {
            this.simulatorConnectionService = simulatorConnectionService;
            this.apiClientV1 = apiClientV1;
            this.timeService = timeService;
            this.flightDataProcessingService = flightDataProcessingService;
            this.positionReportConverter = positionReportConverter;
            this.timeProvider = timeProvider;
            this.settingsService = settingsService;

            FlightState = new FlightState(timeProvider);
        }

        public void StartFlight(Pilot pilot, Booking flight)
        {
            FlightState = new FlightState(timeProvider);
            activePilot = pilot;
            activeFlight = flight;
            flightDataStartConditions = null;

            // Fuel from the booking's stored aircraft state goes to the simulator only when the
            // setting is on and the booking carries a fuel value.
            if (settingsService.RestoreFuelOnStart
                && flight?.AircraftState?.FuelKg is { } fuelKg)
            {
                simulatorConnectionService.SetFuelKg(fuelKg);
            }
        }

        public void RestoreFlight(
            Pilot pilot,
            Booking flight,
            FlightStateSnapshot snapshot,
            DateTime savedAtUtc)
        {
            FlightState = FlightState.FromSnapshot(snapshot, timeProvider);
            activePilot = pilot;
            activeFlight = flight;
            flightDataStartConditions = null;
            lastPosReportSendTime = null;

            // A restored flight is always treated as disconnected. If the snapshot was not already
            // in that state, a lost-connection event stamped with the save time is added. The next
            // non-null sample then takes the reconnect branch of DoDataWork, which compares it
            // with the snapshot's last position.
            if (!FlightState.IsConnectionLost)
            {
                FlightState.Events.Enqueue(new SimulatorConnectionFlightEvent
                {
                    Timestamp = savedAtUtc,
                    FlightTime = FlightState.FlightTime,
                    IsConnectionLost = true
                });
                FlightState.IsConnectionLost = true;
            }

            DataChanged?.Invoke(this, new SimulatorDataEventArgs(true, false));
        }

        public void ResumeFlight()
        {
            // Does nothing unless a reconnect far from the last position paused the flight;
            // clearing the flag lets DoDataWork process samples again on its next tick.
            if (!FlightState.IsManualResumeRequired)
            {
                return;
            }

            FlightState.IsManualResumeRequired = false;
            FlightState.Events.Enqueue(new ResumeFlightEvent
            {
                Timestamp = timeService.GetDateTimeNowUtc(),
                FlightTime = FlightState.FlightTime,
                IsResumed = true
            });

            DataChanged?.Invoke(this, new SimulatorDataEventArgs(true, false));
        }

        public void EndFlight()
        {
            activePilot = null;
            activeFlight = null;
            flightDataStartConditions = null;
            lastPosReportSendTime = null;
        }

        public async Task StartConnectionTimer()
        {
            // Connects once immediately, then checks every 5 seconds; DoConnectionWork returns at
            // once while a connection is up.
            await DoConnectionWork();

            var timer = new PeriodicTimer(TimeSpan.FromSeconds(5));
            while (await timer.WaitForNextTickAsync())
            {
                await DoConnectionWork();
            }
        }

        public async Task StartDataTimer()
        {
            var timer = new PeriodicTimer(TimeSpan.FromMilliseconds(500));
            while (await timer.WaitForNextTickAsync())
            {
                // DoDataWork returns a period only when the flight phase changed, and null keeps
                // the current one. For example, a change into Arrived returns 50, so polling runs
                // every 50 ms until another phase change returns 500.
                if (DoDataWork() is { } periodMs && (int)timer.Period.TotalMilliseconds != periodMs)
                {
                    timer.Period = TimeSpan.FromMilliseconds(periodMs);
                }
            }
        }

        private async Task DoConnectionWork()
        {
            if (simulatorConnectionService.IsConnected)
            {
                return;
            }

            await simulatorConnectionService.Connect();
        }

        private int? DoDataWork()
        {
            // Event count and phase are captured before any work so each DataChanged call can
            // report whether this tick added events (first argument) or changed the phase
            // (second).
            var countEventsStart = FlightState.Events.Count;
            var flightPhaseStart = FlightState.FlightPhase;

            var flightData = simulatorConnectionService.GetData();
            if (flightData == null)
            {
                if (activeFlight == null)
                {
                    return null;
                }

                // Only the first null tick after a loss records the event and stops both timers;
                // later null ticks just return null. A pending resume is dropped here and decided
                // again on reconnect.
                if (!FlightState.IsConnectionLost)
                {
                    FlightState.Events.Enqueue(new SimulatorConnectionFlightEvent
                    {
                        Timestamp = timeService.GetDateTimeNowUtc(),
                        FlightTime = FlightState.FlightTime,
                        IsConnectionLost = true
                    });
                    FlightState.IsConnectionLost = true;
                    FlightState.IsManualResumeRequired = false;

                    if (FlightState.IsFlightProcessingTimeRunning)
                    {
                        Log.Debug("Stop processing time");
                        FlightState.StopProcessingTime();
                    }

                    if (FlightState.IsFlightTimeRunning)
                    {
                        Log.Debug("Stop flight time");
                        FlightState.StopFlightTime();
                    }

                    DataChanged?.Invoke(this, new SimulatorDataEventArgs(
                        countEventsStart != FlightState.Events.Count,
                        flightPhaseStart != FlightState.FlightPhase));
                }

                return null;
            }

            // On the first sample after a loss, a reconnect event is added. If the sample is too
            // far from the last processed one, a pending-resume event is also added and the flag
            // that blocks processing below is set.
            if (FlightState.IsConnectionLost)
            {
                FlightState.Events.Enqueue(new SimulatorConnectionFlightEvent
                {
                    Timestamp = timeService.GetDateTimeNowUtc(),
                    FlightTime = FlightState.FlightTime,
                    IsConnectionLost = false
                });
                FlightState.IsConnectionLost = false;

                if (IsTooFarAwayFromLastKnownPosition(flightData))
                {
                    FlightState.IsManualResumeRequired = true;
                    FlightState.Events.Enqueue(new ResumeFlightEvent
                    {
                        Timestamp = timeService.GetDateTimeNowUtc(),
                        FlightTime = FlightState.FlightTime,
                        IsResumed = false
                    });
                }

                DataChanged?.Invoke(this, new SimulatorDataEventArgs(
                    countEventsStart != FlightState.Events.Count,
                    flightPhaseStart != FlightState.FlightPhase));
            }

            // While a resume is pending, samples are dropped without processing, reporting or a
            // period change.
            if (FlightState.IsManualResumeRequired)
            {
                return null;
            }

            // Without a booking each sample becomes the start conditions, and processing still
            // runs with a null booking.
            if (activeFlight == null)
            {
                flightDataStartConditions = flightData;
            }

            if (flightData.Latitude == 0 && flightData.Longitude == 0)
            {
                return null;
            }

            flightDataProcessingService.ProcessNewData(FlightState, activeFlight, flightData);
            DataChanged?.Invoke(this, new SimulatorDataEventArgs(
                countEventsStart != FlightState.Events.Count,
                flightPhaseStart != FlightState.FlightPhase));

            // A report needs processed data, a pilot and a booking; the pilot's airline is passed
            // into the report.
            if (FlightState.CurrentFlightData == null || activePilot == null || activeFlight == null)
            {
                return null;
            }

            // Between start and end of the flight, a report goes out when the phase's interval has
            // passed, or at once when this tick added events or changed the phase.
            if (IsFlightStartedAndNotEnded(FlightState.FlightPhase)
                && (CanSendPositionReport(FlightState.FlightPhase)
                    || countEventsStart != FlightState.Events.Count
                    || flightPhaseStart != FlightState.FlightPhase))
            {
                var positionReport = positionReportConverter.ConvertPositionReportRequest(
                    timeService.GetDateTimeNowUtc(),
                    FlightState, activeFlight, activePilot.Airline);
                // The send is not awaited, so the tick goes on while the request and its retries
                // run; the send time is taken now, not when the request completes.
                SendPositionReportAsync(positionReport);
                lastPosReportSendTime = timeService.GetDateTimeNowUtc();

                // The per-report maxima are cleared once a report has been built from them.
                FlightState.CurrentMaxThrottlePct = null;
                FlightState.CurrentMaxBankAngleDeg = null;
                FlightState.CurrentMaxReverseThrustPct = null;
                FlightState.CurrentMaxSpeedbrakePct = null;
            }

            if (flightPhaseStart == FlightState.FlightPhase)
            {
                return null;
            }

            return FlightState.FlightPhase == FlightPhase.Crashed ||
                FlightState.FlightPhase == FlightPhase.Arrived ? 50 : 500;
        }

        /// <summary>
        /// Compares a fresh sample with the last processed one, and any single threshold decides.
        /// For example, a distance of 3 with an altitude change of 2,500 returns true. With no
        /// previous data the result is false.
        /// </summary>
        private bool IsTooFarAwayFromLastKnownPosition(FlightData flightData)
        {
            if (FlightState.CurrentFlightData == null)
            {
                return false;
            }

            var distance = GreatCircleCalculator.GetDistance(
                flightData.Latitude, flightData.Longitude,
                FlightState.CurrentFlightData.Latitude, FlightState.CurrentFlightData.Longitude);
            var altitudeDelta = Math.Abs(flightData.Altitude - FlightState.CurrentFlightData.Altitude);
            var airspeedDelta = Math.Abs(flightData.IndicatedAirspeed - FlightState.CurrentFlightData.IndicatedAirspeed);
            return distance > 10 || altitudeDelta > 2_000 || airspeedDelta > 50;
        }

        /// <summary>
        /// The minimum gap between reports depends on the phase, from 2 seconds in Takeoff and
        /// Landing to 30 for phases not listed. For example, in Cruise with the last report 12
        /// seconds ago this returns false; at 16 seconds it returns true.
        /// </summary>
        private bool CanSendPositionReport(FlightPhase flightPhase)
        {
            if (!lastPosReportSendTime.HasValue)
            {
                return true;
            }

            var secondsSinceLast =
                (timeService.GetDateTimeNowUtc() - lastPosReportSendTime.Value).TotalSeconds;

            return flightPhase switch
            {
                FlightPhase.OnBlocks or FlightPhase.Boarding or FlightPhase.ArrivedAtGate or
                    FlightPhase.Deboarding or FlightPhase.Arrived or FlightPhase.Crashed
                    => secondsSinceLast >= 20,

                FlightPhase.Pushback or FlightPhase.TaxiOut or FlightPhase.TaxiIn
                    => secondsSinceLast >= 3,

                FlightPhase.Takeoff or FlightPhase.Landing
                    => secondsSinceLast >= 2,

                FlightPhase.Climb or FlightPhase.Descent or FlightPhase.Approach
                    => secondsSinceLast >= 10,

                FlightPhase.Cruise => secondsSinceLast >= 15,

                FlightPhase.FinalApproach or FlightPhase.GoAround => secondsSinceLast >= 5,

                _ => secondsSinceLast >= 30
            };
        }

        /// <summary>
        /// OnBlocks counts as not started, and Arrived, ArrivedAtGate and Crashed count as ended;
        /// every other phase allows reports.
        /// </summary>
        private static bool IsFlightStartedAndNotEnded(FlightPhase flightPhase)
        {
            return flightPhase
                is not FlightPhase.OnBlocks
                and not FlightPhase.Arrived
                and not FlightPhase.ArrivedAtGate
                and not FlightPhase.Crashed;
        }

        /// <summary>
        /// A flight can start only from the latest sample taken without a booking, when that sample
        /// is on the ground, below 1 ground speed, has no engine running and lies within 10 of the
        /// departure coordinates. With no such sample the result is false.
        /// </summary>
        public bool CanStartFlight(Booking flight)
        {
            if (flightDataStartConditions == null
                || !flightDataStartConditions.IsOnGround
                || flightDataStartConditions.GroundSpeed >= 1
                || flightDataStartConditions.EngineRunning.Any(e => e))
            {
                return false;
            }

            var distanceFromDeparture = GreatCircleCalculator.GetDistance(
                flight.Departure.Latitude, flight.Departure.Longitude,
                flightDataStartConditions.Latitude, flightDataStartConditions.Longitude);
            return distanceFromDeparture <= 10;
        }

        /// <summary>
        /// Starts with two retries, so up to three attempts are made, 10 seconds apart. Only the
        /// final failure is logged with its exception, and nothing is rethrown.
        /// </summary>
        private async Task SendPositionReportAsync(PositionReportRequestDto positionReport)
        {
            await SendPositionReportAsync(2, positionReport);
        }

        private async Task SendPositionReportAsync(
            int remainingCount, PositionReportRequestDto positionReport)
        {
            try
            {
                var response = await apiClientV1.PositionReport(positionReport);
                Log.Debug($"Sent position report {response.PositionReportId}");
            }
            catch (Exception e)
            {
                if (remainingCount > 0)
                {
                    Log.Info("Error sending position report, trying again");
                    await Task.Delay(TimeSpan.FromSeconds(10));
                    await SendPositionReportAsync(remainingCount - 1, positionReport);
                }
                else
                {
                    Log.Warn("Error sending position report", e);
                }
            }
        }
    }
}
