/*
 * Gives each class its own log4net logger and switches the rolling file appender between Debug and
 * Info thresholds at runtime.
 */
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Repository.Hierarchy;
using System;

namespace IxlaZa.Core.Logging
{
    public static class AppLogger
    {
        public static ILog For<T>() => LogManager.GetLogger(typeof(T));

        public static void ApplyLogLevel(bool debugMode)
        {
            var hierarchy = (Hierarchy)LogManager.GetRepository();
            // Returns without change if the root has no appender by this name or it is not an
            // AppenderSkeleton.
            if (hierarchy.Root.GetAppender("RollingFileAppender") is not AppenderSkeleton appender) return;
            var level = debugMode ? Level.Debug : Level.Info;
            appender.Threshold = level;
            appender.ActivateOptions();
            hierarchy.RaiseConfigurationChanged(EventArgs.Empty);
        }
    }
}
