using System;

namespace Utils
{
    public static class TimeSpanExtensions
    {
        /// <summary>
        /// "h:mm:ss", hours not wrapped at a day (e.g. "27:05:09"); a negative span shows as
        /// "0:00:00".
        /// </summary>
        public static string ToTimeText(this TimeSpan time)
        {
            if (time < TimeSpan.Zero)
            {
                time = TimeSpan.Zero;
            }

            return $"{(long)time.TotalHours}:{time.Minutes:00}:{time.Seconds:00}";
        }
    }
}
