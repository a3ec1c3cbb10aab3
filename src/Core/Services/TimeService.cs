/*
 * Keeps a correction for the local clock, taken from an NTP query, and adds it to UTC time.
 * StartTimer queries at once and then every five minutes; until a query succeeds, and after any
 * failed one, the last known offset is used, which starts at zero.
 */
using System;
using Cave.Net.Ntp;
using log4net;
using IxlaZa.Core.Logging;

namespace IxlaZa.Core.Services
{
    public class TimeService : ITimeService
    {
        private static readonly ILog Log = AppLogger.For<TimeService>();

        private TimeSpan localClockOffset = TimeSpan.Zero;
        private System.Threading.Timer? timer;

        public DateTime GetDateTimeNowUtc()
        {
            return DateTime.UtcNow + localClockOffset;
        }

        public void StartTimer()
        {
            // A due time of zero runs the first query immediately on a thread-pool thread, and the
            // five-minute period repeats it.
            timer = new System.Threading.Timer(_ => UpdateTime(), null, TimeSpan.Zero, TimeSpan.FromMinutes(5));
        }

        private void UpdateTime()
        {
            try
            {
                localClockOffset = NtpClient.Query("0.pool.ntp.org", 0).LocalClockOffset;
                Log.Debug($"Local clock offset: {localClockOffset}");
            }
            catch (TimeoutException ex)
            {
                // A timeout is logged only as a warning, and the previous offset stays in effect.
                Log.Warn("Timeout during NTP operation", ex);
            }
            catch (Exception ex)
            {
                Log.Error("Exception during NTP operation", ex);
            }
        }
    }
}
