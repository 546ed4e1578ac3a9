using System;

namespace DalleMex.CatsApplication
{
    /// <summary>
    /// Time arithmetic and the time texts shown to the player. Unix times are whole seconds, UTC.
    /// </summary>
    public static class TimeUtils
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Seconds from 'from' to 'now'; negative when 'from' is later.
        /// </summary>
        public static double SecondsElapsed(this DateTime now, DateTime from)
        {
            return (now - from).TotalSeconds;
        }

        /// <summary>
        /// The current unix time in seconds.
        /// </summary>
        public static int Current()
        {
            return (int) (DateTime.UtcNow - UnixEpoch).TotalSeconds;
        }

        /// <summary>
        /// "1d 4h", "4h 10m" or "10m 5s"; the short form keeps only the largest unit ("1d").
        /// Negative seconds count as 0.
        /// </summary>
        public static string FormatRemainingTime(int seconds, bool shortForm = false)
        {
            TimeSpan time = TimeSpan.FromSeconds(Math.Max(0, seconds));
            if (time.TotalDays >= 1)
            {
                return shortForm ? $"{(int) time.TotalDays}d" : $"{(int) time.TotalDays}d {time.Hours}h";
            }

            if (time.TotalHours >= 1)
            {
                return shortForm ? $"{time.Hours}h" : $"{time.Hours}h {time.Minutes}m";
            }

            if (time.TotalMinutes >= 1)
            {
                return shortForm ? $"{time.Minutes}m" : $"{time.Minutes}m {time.Seconds}s";
            }

            return $"{time.Seconds}s";
        }

        /// <summary>
        /// The fight clock, "1:05". Negative seconds count as 0.
        /// </summary>
        public static string FormatRemainingTimeFight(int seconds)
        {
            seconds = Math.Max(0, seconds);
            return $"{seconds / 60}:{seconds % 60:00}";
        }

        /// <summary>
        /// The time left before something expires, in its largest whole unit: "3 days", "5 hours",
        /// "20 min".
        /// </summary>
        public static string FormatExpiresTime(int seconds)
        {
            TimeSpan time = TimeSpan.FromSeconds(Math.Max(0, seconds));
            if (time.TotalDays >= 1)
            {
                return $"{(int) time.TotalDays} days";
            }

            if (time.TotalHours >= 1)
            {
                return $"{(int) time.TotalHours} hours";
            }

            return $"{(int) time.TotalMinutes} min";
        }

        /// <summary>
        /// A unix time as a UTC date, "24.12.2018", with the time of day when withTime is set,
        /// "24.12.2018 18:30".
        /// </summary>
        public static string FormatDate(int unixSeconds, bool withTime = false)
        {
            DateTime date = UnixEpoch.AddSeconds(unixSeconds);
            return date.ToString(withTime ? "dd.MM.yyyy HH:mm" : "dd.MM.yyyy");
        }
    }
}
