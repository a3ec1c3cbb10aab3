/*
 * Plays cabin announcements as a tracked flight moves through its phases. StartTimer wakes every
 * five seconds and, holding a lock on the queue, runs DoWork. DoWork first plays at most one
 * queued announcement whose time has come, then queues at most one new one based on the current
 * flight phase. AddAnnouncement picks the source from the announcement mode (airline URL, custom
 * sound pack file, or either one first), with a bundled file as the fallback. Per-phase flags
 * limit each phase to one attempt per flight; any application state other than a started flight
 * stops playback and clears the queue and the flags.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using IxlaZa.Core.Helpers;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Enums;
using IxlaZa.Core.Logging;
using IxlaZa.Core.Models.Events;

namespace IxlaZa.Core.Services
{
    public class AnnouncementService : IAnnouncementService
    {
        private static readonly ILog Log = AppLogger.For<AnnouncementService>();

        private readonly IApplicationService applicationService;
        private readonly ISimulatorDataService simulatorDataService;
        private readonly ISoundService soundService;
        private readonly ITimeService timeService;
        private readonly ISettingsService settingsService;
        private readonly ISoundPackService soundPackService;
        /// <summary>
        /// Pending announcements keyed by the UTC time they were queued; PriorityQueue dequeues the
        /// smallest key first, so the oldest item plays first.
        /// </summary>
        private readonly PriorityQueue<(string UrlOrPath, bool IsFile, FlightPhase FlightPhase), DateTime> announcementEvents = new();

        /// <summary>
        /// One flag per announcement step, set once the step has been handled so later ticks do not
        /// queue it again; they stay set until ResetAnnouncements clears them.
        /// </summary>
        private bool isSoundBoardingPlayed;
        private bool isSoundPushbackPlayed;
        private bool isSoundTaxiPlayed;
        private bool isSoundClimbPlayed;
        private bool isSoundCruisePlayed;
        private bool isSoundDescentPlayed;
        private bool isSoundApproachPlayed;
        private bool isSoundLandingPlayed;
        private bool isSoundDeboardingPlayed;

        public AnnouncementService(IApplicationService applicationService, ISimulatorDataService simulatorDataService, ISoundService soundService, ITimeService timeService, ISettingsService settingsService, ISoundPackService soundPackService)
        {
            this.applicationService = applicationService;
            this.simulatorDataService = simulatorDataService;
            this.soundService = soundService;
            this.timeService = timeService;
            this.settingsService = settingsService;
            this.soundPackService = soundPackService;

            // Subscribing here means resets and folder creation happen even before StartTimer is
            // awaited.
            applicationService.ApplicationStateChanged += ApplicationService_ApplicationStateChanged;
            applicationService.UserChanged += ApplicationService_UserChanged;
        }

        public async Task StartTimer()
        {
            // PeriodicTimer delivers a single tick when several elapse, so a slow DoWork delays
            // the next run instead of causing a burst of back-to-back runs.
            using var timer = new PeriodicTimer(TimeSpan.FromSeconds(5));
            while (await timer.WaitForNextTickAsync().ConfigureAwait(false))
            {
                // The queue and the played flags are shared with the state handler, which runs on
                // the thread that changed the state.
                lock (announcementEvents) DoWork();
            }
        }

        private void ApplicationService_UserChanged(object sender, UserEventArgs e)
        {
            // A null user is ignored; otherwise one folder is requested per pilot's airline. This
            // touches no queue or flag, so it runs without the lock.
            if (e.User == null)
            {
                return;
            }

            foreach (var pilot in e.User.Pilots)
            {
                soundPackService.CreateSoundPackDirectory(settingsService.CustomSoundPackPath, pilot.Airline);
            }
        }

        private void ApplicationService_ApplicationStateChanged(object sender, ApplicationStateEventArgs e)
        {
            // Entering FlightStarted changes nothing; every other state wipes pending and played
            // announcements, so the next flight can announce every phase again.
            if (e.State == ApplicationState.FlightStarted)
            {
                return;
            }

            lock (announcementEvents) ResetAnnouncements();
        }

        /// <summary>
        /// Callers must hold the lock on announcementEvents, as both callers in this class do,
        /// because this clears the queue and all nine flags that DoWork reads.
        /// </summary>
        private void ResetAnnouncements()
        {
            soundService.Stop();

            announcementEvents.Clear();

            isSoundBoardingPlayed = false;
            isSoundPushbackPlayed = false;
            isSoundTaxiPlayed = false;
            isSoundClimbPlayed = false;
            isSoundCruisePlayed = false;
            isSoundDescentPlayed = false;
            isSoundApproachPlayed = false;
            isSoundLandingPlayed = false;
            isSoundDeboardingPlayed = false;
        }

        private void DoWork()
        {
            // The queue is left as is here, so items already queued play once the mode is enabled
            // again, unless a state change resets them first.
            if (settingsService.AnnouncementMode == AnnouncementMode.Disabled)
            {
                return;
            }

            if (applicationService.ApplicationState != ApplicationState.FlightStarted)
            {
                return;
            }

            // Play announcements due now
            var announcement = GetAnnouncement();
            // Playing comes before queuing, so an item queued with time t on one tick is found due
            // at about t+5s on the next tick and played then.
            if (announcement != null)
            {
                var now = timeService.GetDateTimeNowUtc();
                // IsFile true means a local file (custom or bundled). False means an airline URL.
                if (announcement.Value.IsFile)
                {
                    soundService.PlaySoundFromFile(announcement.Value.UrlOrPath);
                }
                else
                {
                    soundService.PlaySoundFromUrl(announcement.Value.UrlOrPath);
                }
                // Source mirrors IsFile, so the log shows whether a file path or a URL was used;
                // the time is in round-trip "O" format.
                Log.Info($"Announcement played at {now:O} | Phase={announcement.Value.FlightPhase} | Source={(announcement.Value.IsFile ? "file" : "url")} | Path={announcement.Value.UrlOrPath}");
            }

            var flightState = simulatorDataService.FlightState;
            var flightPhase = flightState.FlightPhase;
            var flight = applicationService.Flight;
            var flightData = flightState.CurrentFlightData;

            // With no flight or no current data, nothing new is queued, though a due item may
            // already have played above.
            if (flightData == null || flight == null)
            {
                return;
            }

            // Each match returns after queuing, so at most one new announcement is queued per
            // tick. The flag is set even when AddAnnouncement skipped the step because of
            // settings, so a disabled step is not retried later in the same flight.
            if (flightPhase == FlightPhase.Boarding && !isSoundBoardingPlayed)
            {
                AddAnnouncement(FlightPhase.Boarding, AnnouncementSound.Boarding, flight.SoundBoarding);
                isSoundBoardingPlayed = true;
                return;
            }

            if (flightPhase == FlightPhase.Pushback && !isSoundPushbackPlayed)
            {
                AddAnnouncement(FlightPhase.Pushback, AnnouncementSound.Pushback, flight.SoundPushback);
                isSoundPushbackPlayed = true;
                return;
            }

            if (flightPhase == FlightPhase.TaxiOut && !isSoundTaxiPlayed)
            {
                AddAnnouncement(FlightPhase.TaxiOut, AnnouncementSound.Taxi, flight.SoundTaxi);
                isSoundTaxiPlayed = true;
                return;
            }

            // If the phase moves on before altitude exceeds 10000, the climb announcement is never
            // queued for this flight.
            if (flightPhase == FlightPhase.Climb && flightData.Altitude > 10000 && !isSoundClimbPlayed)
            {
                AddAnnouncement(FlightPhase.Climb, AnnouncementSound.Climb, flight.SoundClimb);
                isSoundClimbPlayed = true;
                return;
            }

            if (flightPhase == FlightPhase.Cruise && !isSoundCruisePlayed)
            {
                AddAnnouncement(FlightPhase.Cruise, AnnouncementSound.Cruise, flight.SoundCruise);
                isSoundCruisePlayed = true;
                return;
            }

            // When ShouldPlayDescentAnnouncement returns false the flag stays false, so the check
            // repeats on every tick while the phase is Descent.
            if (flightPhase == FlightPhase.Descent && !isSoundDescentPlayed)
            {
                //exluding descending away and Induced descend by API for VA (TOD can be wrong when flying to a waypoint and not the final destination)
                if (!ShouldPlayDescentAnnouncement(flightState, flightData))
                    return;

                AddAnnouncement(FlightPhase.Descent, AnnouncementSound.Descent, flight.SoundDescent);
                isSoundDescentPlayed = true;
                return;
            }

            if (flightPhase == FlightPhase.Approach && !isSoundApproachPlayed)
            {
                AddAnnouncement(FlightPhase.Approach, AnnouncementSound.Approach, flight.SoundApproach);
                isSoundApproachPlayed = true;
                return;
            }

            if (flightPhase == FlightPhase.TaxiIn && !isSoundLandingPlayed)
            {
                AddAnnouncement(FlightPhase.TaxiIn, AnnouncementSound.Landing, flight.SoundLanding);
                isSoundLandingPlayed = true;
                return;
            }

            // Deboarding and Arrived share one step, so whichever is reached first plays the
            // unloading sound, and only once.
            if ((flightPhase == FlightPhase.Deboarding || flightPhase == FlightPhase.Arrived) && !isSoundDeboardingPlayed)
            {
                AddAnnouncement(FlightPhase.Deboarding, AnnouncementSound.Unloading, flight.SoundDeboarding);
                isSoundDeboardingPlayed = true;
            }
        }

        /// <summary>
        /// Queues at most one announcement for a step, and only if both the global cabin crew
        /// switch and the per-step switch are on. An airline sound is queued as a URL; custom and
        /// bundled sounds are queued as file paths.
        /// </summary>
        private void AddAnnouncement(FlightPhase flightPhase, AnnouncementSound announcementSound, Sound airlineSound)
        {
            if (!settingsService.FaAnnouncements)
            {
                Log.Debug($"Cabin crew announcements are disabled — skipping {flightPhase}");
                return;
            }

            if (!settingsService.IsPhaseAnnouncementEnabled(announcementSound))
            {
                Log.Debug($"Announcement for {flightPhase} is disabled — skipping");
                return;
            }

            string customSound = null;
            var airline = applicationService.Pilot?.Airline;
            var played = false;

            // The custom pack is looked up only when the pilot has an airline and the mode can use
            // custom sounds. Otherwise, or when the pack name from settings is blank, customSound
            // stays null and every custom branch below is skipped.
            if (airline != null
                && (settingsService.AnnouncementMode == AnnouncementMode.Custom
                    || settingsService.AnnouncementMode == AnnouncementMode.AirlineFirst
                    || settingsService.AnnouncementMode == AnnouncementMode.CustomFirst))
            {
                var soundPack = settingsService.GetSoundPack(airline);

                if (!string.IsNullOrWhiteSpace(soundPack))
                {
                    customSound = soundPackService.GetSound(settingsService.CustomSoundPackPath, airline, soundPack, announcementSound);
                }
            }

            // Example: in CustomFirst with no pack selected but an airline sound set, customSound
            // is null, so the airline URL is queued and played becomes true.
            switch (settingsService.AnnouncementMode)
            {
                case AnnouncementMode.Airline:
                    if (airlineSound != null)
                    {
                        EnqueueAnnouncement(airlineSound.File, false, flightPhase);
                        played = true;
                    }
                    break;
                case AnnouncementMode.Custom:
                    if (!string.IsNullOrWhiteSpace(customSound))
                    {
                        EnqueueAnnouncement(customSound, true, flightPhase);
                        played = true;
                    }
                    break;
                case AnnouncementMode.AirlineFirst:
                    if (airlineSound != null)
                    {
                        EnqueueAnnouncement(airlineSound.File, false, flightPhase);
                        played = true;
                    }
                    else if (!string.IsNullOrWhiteSpace(customSound))
                    {
                        EnqueueAnnouncement(customSound, true, flightPhase);
                        played = true;
                    }
                    break;
                case AnnouncementMode.CustomFirst:
                    if (!string.IsNullOrWhiteSpace(customSound))
                    {
                        EnqueueAnnouncement(customSound, true, flightPhase);
                        played = true;
                    }
                    else if (airlineSound != null)
                    {
                        EnqueueAnnouncement(airlineSound.File, false, flightPhase);
                        played = true;
                    }
                    break;
                case AnnouncementMode.Disabled:
                    break;
                default:
                    Log.Warn($"Unhandled announcement mode: {settingsService.AnnouncementMode}");
                    break;
            }

            // Fall back to our bundled announcements when neither the airline
            // default nor a user-supplied pack provided a file for this step.
            if (!played && BundledAnnouncements.TryGetPath(announcementSound, out var bundledPath))
            {
                // Reached whenever the switch queued nothing, such as Airline mode when the step
                // has no airline sound; if there is no bundled file for the step either, nothing
                // is queued.
                EnqueueAnnouncement(bundledPath, true, flightPhase);
            }
        }

        private void EnqueueAnnouncement(string urlOrPath, bool isFile, FlightPhase flightPhase)
        {
            // The key is the current UTC time, so items come out in the order they were queued.
            announcementEvents.Enqueue((urlOrPath, isFile, flightPhase), timeService.GetDateTimeNowUtc());
        }

        /// <summary>
        /// Returns null when the queue is empty or the earliest item's time is still in the future;
        /// otherwise it dequeues that item, so DoWork plays at most one item per call.
        /// </summary>
        private (string UrlOrPath, bool IsFile, FlightPhase FlightPhase)? GetAnnouncement()
        {
            if (!announcementEvents.TryPeek(out _, out DateTime priority))
                return null;

            if (priority > timeService.GetDateTimeNowUtc())
                return null;

            return announcementEvents.Dequeue();
        }

        /// <summary>
        /// Returns true when no cruise altitude is recorded, when the aircraft is below 60% of that
        /// altitude, or when it is both at least 500 ft below it and within the distance limit of
        /// the destination. Example with a 35000 ft cruise: the limit is 35 × 3 × 1.25 = 131.25 NM.
        /// At 34000 ft and 300 NM out, the 1000 ft drop counts but the distance does not, and 34000
        /// is above 21000, so the result is false. At 20000 ft it is true at any distance.
        /// </summary>
        private static bool ShouldPlayDescentAnnouncement(FlightState flightState, FlightData flightData)
        {
            // No Top of Descent known yet (loaded flight, no cruise alt)
            if (flightState.MaxCruiseAltitude == null)
                return true;

            var maxCruiseAltitude = flightState.MaxCruiseAltitude.Value;
            var currentAltitude = flightData.Altitude;
            // A null distance makes closeToDestination false, leaving only the 60% rule. The limit
            // is clamped: a 10000 ft cruise gives 37.5, raised to 50, and an 80000 ft cruise gives
            // 300, lowered to 250.
            var distanceToDestination = flightState.DistanceToDestination;

            // Dynamic distance threshold (NM)
            double distanceThreshold =
                Math.Clamp((maxCruiseAltitude / 1000.0) * 3 * 1.25, 50.0, 250.0);

            // Real descent detection
            bool climbedAtLeast500ftAboveTod =
                (maxCruiseAltitude - currentAltitude) >= 500;

            // This only repeats the 500 ft drop test, so a drop of less than 500 ft below cruise
            // can never pass through the distance rule.
            bool reallyDescending =
                climbedAtLeast500ftAboveTod;

            // Close to destination
            bool closeToDestination =
                distanceToDestination.HasValue &&
                distanceToDestination.Value <= distanceThreshold;

            // Safety: very low altitude
            bool lowAltitudeSafety =
                currentAltitude < (maxCruiseAltitude * 0.60);

            // Final decision
            return (closeToDestination && reallyDescending) || lowAltitudeSafety;
        }
    }
}
