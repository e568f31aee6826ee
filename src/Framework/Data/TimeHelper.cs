/*
 * Small time helpers: the current local time, a fixed text format, and conversion from Unix-epoch
 * milliseconds.
 */
using System;

namespace Lanravia
{
    /// <summary>
    /// 时间帮助
    /// </summary>
    public static class TimeHelper
    {
        /// <summary>
        /// 当前时间
        /// </summary>
        public static DateTime Now
        {
            get { return DateTime.Now; }
        }

        /// <summary>
        /// 格式化时间 yyyy-MM-dd HH:mm:ss
        /// </summary>
        public static string FormatTime(this DateTime time)
        {
            return time.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// UTC毫秒数（1970-01-01起）转本地时间
        /// </summary>
        public static DateTime MillisecondsUtcToDateTime(long milliseconds)
        {
            // Counts from the Unix epoch in UTC and then converts to local time, so the result has
            // Local kind; e.g. 3,600,000 is one hour after the epoch, shown in the server's time
            // zone.
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(milliseconds).ToLocalTime();
        }
    }
}
