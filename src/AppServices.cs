/*
 * Registers every service the program uses in one dependency-injection container and then starts
 * its background work. AddIxlaZa fills the container and returns it, so a host can chain its own
 * registrations, such as the window service each host adds. StartIxlaZa must run after the
 * container is built, since it resolves services to start them. Resolving a service here creates
 * the singleton and everything it depends on. The loops StartIxlaZa starts run on the thread pool
 * and are not awaited, so it returns while they keep running.
 */
using log4net;
using Microsoft.Extensions.DependencyInjection;
using IxlaZa.Core.Converters;
using IxlaZa.Core.Models.Enums;
using IxlaZa.Core.Navigation;
using IxlaZa.Core.Notifications;
using IxlaZa.Core.Services;
using IxlaZa.Core.Simulator.Converters;
using IxlaZa.Core.Simulator.Interfaces;
using IxlaZa.Core.Simulator.Services;
using IxlaZa.Features.Dashboard;
using IxlaZa.Features.Logbook;

namespace IxlaZa
{
    /// <summary>
    /// The program's one service registration and start-up, used by every host of AppRoot. The
    /// host adds its own IWindowService.
    /// </summary>
    public static class AppServices
    {
        /// <summary>
        /// Used only by Run, to report a background loop that ended with an exception.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(AppServices));

        /// <summary>
        /// Every service is a singleton: the services subscribe to each other's events and hold
        /// the shared state of the one signed-in pilot.
        /// </summary>
        public static IServiceCollection AddIxlaZa(this IServiceCollection services)
        {
            // Registered as an existing instance, so anything asking for TimeProvider gets the
            // system clock; registering another TimeProvider in its place changes the clock for
            // all of them.
            services.AddSingleton(TimeProvider.System);

            // The converters are registered before the services only for reading order; the
            // container resolves dependencies whatever the registration order.
            services.AddSingleton<IAirlineConverter, AirlineConverter>();
            services.AddSingleton<IAlertConverter, AlertConverter>();
            services.AddSingleton<IBookingConverter, BookingConverter>();
            services.AddSingleton<IFlightEventConverter, FlightEventConverter>();
            services.AddSingleton<ILocationConverter, LocationConverter>();
            services.AddSingleton<IPilotConverter, PilotConverter>();
            services.AddSingleton<IPilotReportConverter, PilotReportConverter>();
            services.AddSingleton<IPositionReportConverter, PositionReportConverter>();
            services.AddSingleton<IRankConverter, RankConverter>();
            services.AddSingleton<IUserConverter, UserConverter>();
            services.AddSingleton<IXPlaneAircraftConverter, XPlaneAircraftConverter>();
            services.AddSingleton<IFsuipcSimConnectAircraftConverter, FsuipcSimConnectAircraftConverter>();

            // Registration order does not decide construction order: each singleton is built the
            // first time it or a dependant is resolved.
            services.AddSingleton<ISettingsService, SettingsService>();
            services.AddSingleton<IVersionService, VersionService>();
            services.AddSingleton<ISentryService, SentryService>();
            services.AddSingleton<ITimeService, TimeService>();
            services.AddSingleton<IApiClientV1, ApiClientV1>();
            services.AddSingleton<IUserService, UserService>();
            services.AddSingleton<IBookingService, BookingService>();
            services.AddSingleton<ITimetableService, TimetableService>();
            services.AddSingleton<ILocationService, LocationService>();
            services.AddSingleton<IPirepService, PirepService>();
            services.AddSingleton<IFlightRecoveryService, FlightRecoveryService>();
            services.AddSingleton<IAddonService, AddonService>();

            // The simulator services below are shared by the connection and data loops that
            // StartIxlaZa starts.
            services.AddSingleton<ISimConnectService, SimConnectService>();
            services.AddSingleton<IFsuipcService, FsuipcService>();
            services.AddSingleton<IXPlaneService, XPlaneService>();
            services.AddSingleton<IXPlaneDiscoveryService, XPlaneDiscoveryService>();
            services.AddSingleton<ISimulatorConnectionService, SimulatorConnectionService>();
            services.AddSingleton<IFlightDataProcessingService, FlightDataProcessingService>();
            services.AddSingleton<ISimulatorDataService, SimulatorDataService>();

            // NotificationService asks for the class, the rest for the interface: one instance.
            services.AddSingleton<SoundService>();
            // The factory returns the SoundService singleton itself; registering ISoundService
            // with its own implementation type would create a second instance, and the Init call
            // in StartIxlaZa would then reach only one of them.
            services.AddSingleton<ISoundService>(sp => sp.GetRequiredService<SoundService>());
            services.AddSingleton<ISoundPackService, SoundPackService>();
            services.AddSingleton<NotificationService>();
            services.AddSingleton<IChatService, ChatService>();
            services.AddSingleton<IDiscordService, DiscordService>();
            services.AddSingleton<IBrowserLauncherService, BrowserLauncherService>();
            services.AddSingleton<IApplicationService, ApplicationService>();
            services.AddSingleton<IAnnouncementService, AnnouncementService>();

            // Registered by class only, so pages and other services must ask for these concrete
            // types.
            services.AddSingleton<NavigationService>();
            services.AddSingleton<ThemeService>();
            services.AddSingleton<DashboardService>();
            services.AddSingleton<LogbookService>();
            return services;
        }

        /// <summary>
        /// Starts the background work: the simulator connection and data timers, the clock sync,
        /// the cabin announcements, the audio device, the saved theme and Discord presence.
        /// </summary>
        public static void StartIxlaZa(this IServiceProvider services)
        {
            // Settings are resolved first because the theme and audio set-up below take their
            // starting values from them.
            var settings = services.GetRequiredService<ISettingsService>();

            // Only the Dark value turns the dark theme on; any other saved theme gives light.
            services.GetRequiredService<ThemeService>().SetDark(settings.GetTheme() == Theme.Dark);
            services.GetRequiredService<ISoundService>().Init(settings.PlaybackDevice, settings.Volume);
            services.GetRequiredService<ITimeService>().StartTimer();

            // One instance serves both loops, so the connection and data timers share its state.
            var simulatorData = services.GetRequiredService<ISimulatorDataService>();
            // Each loop starts on the thread pool through Run and is not awaited, so a failure in
            // one does not stop the others or the start-up.
            Run("simulator connection timer", simulatorData.StartConnectionTimer);
            Run("simulator data timer", simulatorData.StartDataTimer);
            Run("announcement timer", services.GetRequiredService<IAnnouncementService>().StartTimer);

            // Applies the Discord presence from the saved settings; the settings page calls the
            // same method after saving.
            services.GetRequiredService<IApplicationService>().UpdateDiscordConnection();
        }

        /// <summary>
        /// Starts a loop in the background and logs it if it ends by throwing.
        /// </summary>
        private static void Run(string name, Func<Task> loop)
        {
            // Task.Run unwraps the Func<Task>, so the continuation sees the loop's own task;
            // OnlyOnFaulted means a loop that completes or is cancelled is not logged, and
            // t.Exception is the AggregateException that carries the cause.
            _ = Task.Run(loop).ContinueWith(t => Log.Error($"The {name} stopped", t.Exception),
                TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
