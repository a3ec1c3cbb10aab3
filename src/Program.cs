/*
 * Starts the desktop app. It runs Velopack's hooks, sets up log4net under the user's application
 * data folder and enforces a single instance. It then initialises Sentry and the global crash
 * handlers, and shows a splash form while checking for, and possibly applying, an update before
 * opening MainForm. An unhandled exception is logged, sent to Sentry and followed by a relaunch of
 * the same executable with --crash-report and the event id. That relaunched process sets
 * IsCrashReport, which lets it past the single-instance check and stops it from reporting or
 * relaunching again.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Velopack.Exceptions;
using Velopack;
using Sentry;
using log4net;

namespace IxlaZa
{
    static class Program
    {
        public static string[] Args = Array.Empty<string>();
        public static bool IsCrashReport { get; private set; } = false;
        private static readonly ILog Log = LogManager.GetLogger(typeof(Program));
        private const string UpdateCheckUrl = "https://updates.example/connect";

        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                // Runs before logging or any UI exists, so a failure here is swallowed without
                // being logged.
                VelopackApp.Build().Run();
            }
            catch (NotInstalledException)
            {
                // Expected during development/standalone runs where Velopack is not installed.
            }
            catch
            {
                // Avoid blocking app startup if Velopack runtime is unavailable.
            }

            var appBaseDir = AppContext.BaseDirectory;
            var logDir = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "BELLAVIA Connect",
                "logs");
            Directory.CreateDirectory(logDir);
            ConfigureLogging(appBaseDir, logDir);
            Log.Info($"Logging initialized. BaseDir={appBaseDir}, LogDir={logDir}");

            Args = args;

            // Crash mode needs both the flag and a value after it: "--crash-report abc" sets it,
            // while a bare "--crash-report" leaves it false.
            if (args.Length >= 1 && args[0] == "--crash-report")
            {
                if (args.Length >= 2)
                {
                    IsCrashReport = true;
                }
            }

            using Mutex mutex = new(true, "IxlaZa_SingleInstanceMutex", out bool createdNew);
            // A second normal launch exits while the first holds the mutex. A crash-report launch
            // runs anyway, since the crashing process may still own the mutex when it starts the
            // relaunch. The using declaration keeps the mutex held until Main returns.
            if (!createdNew && !IsCrashReport)
            {
                return;
            }

            SentrySdk.Init(options =>
            {
                options.Dsn = "https://examplePublicKey@o0.ingest.sentry.example/0";
                options.Debug = true;
                options.IsGlobalModeEnabled = true;
                options.AutoSessionTracking = !IsCrashReport;
                options.SendDefaultPii = true;
            });

            AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
            {
                HandleUnhandledException("application", (Exception)e.ExceptionObject);
            };

            TaskScheduler.UnobservedTaskException += (sender, e) =>
            {
                HandleUnhandledException("task", e.Exception);
                e.SetObserved(); // Prevents the application from crashing
            };

            ApplicationConfiguration.Initialize();

            Log.Info("Starting bellaVia Connect application");
            // The splash is shown and pumped by hand because no message loop runs yet. The form
            // installs the UI synchronization context, so the check's awaits resume on this thread:
            // it pumps messages until the check is done instead of blocking on it.
            using (var updateWindow = new StartupUpdateForm())
            {
                updateWindow.Show();
                updateWindow.Update();
                Application.DoEvents();

                var updateCheck = RunStartupUpdateCheckAsync(updateWindow);
                // Wait(15) blocks for at most 15 ms. Each false result pumps messages again, so
                // the check's continuations and the splash repaints keep running.
                while (!updateCheck.Wait(15))
                {
                    Application.DoEvents();
                }

                // True means ApplyUpdatesAndRestart was called, so MainForm is never opened in
                // this process.
                if (updateCheck.Result)
                {
                    return;
                }
            }

            Application.Run(new MainForm());
            Log.Info("bellaVia Connect application exited");
        }

        private static void ConfigureLogging(string baseDir, string logDir)
        {
            try
            {
                var configPath = Path.Combine(baseDir, "Config", "log4net.config");

                var hierarchy = (log4net.Repository.Hierarchy.Hierarchy)LogManager.GetRepository();
                // Clears any earlier configuration so that only the file-based or basic setup
                // below applies.
                hierarchy.ResetConfiguration();

                // Set before configuring, so a config file that refers to the LogFilePath property
                // resolves it to the per-user log folder.
                log4net.GlobalContext.Properties["LogFilePath"] = Path.Combine(logDir, "ixlaza.log");

                if (File.Exists(configPath))
                {
                    log4net.Config.XmlConfigurator.Configure(hierarchy, new FileInfo(configPath));
                }
                else
                {
                    // Without the file, BasicConfigurator adds a console appender, and no log file
                    // is written.
                    log4net.Config.BasicConfigurator.Configure(hierarchy);
                }
            }
            catch
            {
                // Keep startup resilient if logging configuration fails.
            }
        }

        /// <summary>
        /// Returns true only when an update was downloaded and ApplyUpdatesAndRestart was reached.
        /// Every other path, including errors, returns false so startup continues. The short delays
        /// keep each status readable on the splash before the next step.
        /// </summary>
        private static async Task<bool> RunStartupUpdateCheckAsync(StartupUpdateForm updateWindow)
        {
            updateWindow.SetStatus("Checking for updates...");

            try
            {
                var mgr = new UpdateManager(UpdateCheckUrl);
                if (!mgr.IsInstalled)
                {
                    updateWindow.SetStatus("Updater not installed. Skipping update check.");
                    await Task.Delay(250);
                    return false;
                }

                var update = await mgr.CheckForUpdatesAsync();
                if (update is null)
                {
                    updateWindow.SetStatus("You are up to date.");
                    await Task.Delay(350);
                    return false;
                }

                // Falls back to "latest" when the release or its version is missing.
                var version = update.TargetFullRelease?.Version?.ToString() ?? "latest";
                updateWindow.ShowUpdateBanner(version);
                updateWindow.SetStatus($"Update available: {version}");
                await Task.Delay(1800);
                updateWindow.SetStatus("Downloading update...");

                await mgr.DownloadUpdatesAsync(update);

                updateWindow.SetStatus("Installing update and restarting...");
                await Task.Delay(250);

                Log.Info($"Applying update and restarting to version {version}");
                mgr.ApplyUpdatesAndRestart(update);
                return true;
            }
            catch (NotInstalledException)
            {
                updateWindow.SetStatus("Updater not installed. Skipping update check.");
                await Task.Delay(250);
            }
            catch (Exception ex)
            {
                Log.Warn("Startup update check failed", ex);
                updateWindow.SetStatus("Could not check for updates.");
                await Task.Delay(400);
            }

            return false;
        }
        /// <summary>
        /// Logs, reports and relaunches only in a normal process. In the crash-report process it
        /// just exits, so a crash there cannot start another relaunch. If CaptureException yields
        /// an empty id, the SDK's LastEventId is passed on instead.
        /// </summary>
        public static void HandleUnhandledException(string category, Exception ex)
        {
            if (!IsCrashReport)
            {
                Log.Fatal($"Unhandled exception in {category}", ex);
                var eventId = SentrySdk.CaptureException(ex);

                if (eventId == SentryId.Empty)
                {
                    eventId = SentrySdk.LastEventId;
                }

                StartThisApplication($"--crash-report \"{eventId}\"");
            }
            // Exits with code -1 in both modes, so control never returns to the failing code.
            Environment.Exit(-1);
        }

        /// <summary>
        /// A waitTimeout of -1 makes WaitForExit wait without limit, but only when
        /// waitForCompletion is true. With shell execute, Process.Start can return null, and then
        /// nothing is awaited.
        /// </summary>
        private static void StartProcess(string name, string? arguments = null, bool waitForCompletion = false, int waitTimeout = -1)
        {
            var processInfo = new ProcessStartInfo(name, arguments ?? string.Empty)
            {
                UseShellExecute = true
            };
#pragma warning disable CA1416 // Validate platform compatibility
            using var process = Process.Start(processInfo);
            if (process is not null && waitForCompletion)
            {
                process.WaitForExit(waitTimeout);
            }
#pragma warning restore CA1416

        }
        private static void StartThisApplication(string? arguments = null)
        {
            // If the path is unknown or the file is missing, no relaunch happens, and the caller
            // still exits.
            var exePath = Environment.ProcessPath ?? string.Empty;
            if (!File.Exists(exePath))
                return;
            StartProcess(exePath, arguments, false, -1);
        }
    }
}
