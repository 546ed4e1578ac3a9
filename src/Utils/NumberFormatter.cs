using System;
using System.Globalization;

// ReSharper disable once CheckNamespace
namespace Utils
{
    /// <summary>
    /// Short number texts for the UI: 1234 as "1.23K", 5600000 as "5.6M", levels as "Lv. 5".
    /// </summary>
    public static class NumberFormatter
    {
        private static readonly string[] Suffixes = { "", "K", "M", "B", "T" };

        public static string ToFormattedString(this double value)
        {
            int suffix = 0;
            while (Math.Abs(value) >= 1000 && suffix < Suffixes.Length - 1)
            {
                value /= 1000;
                suffix++;
            }

            return value.ToString(suffix == 0 ? "0.#" : "0.##", CultureInfo.InvariantCulture) + Suffixes[suffix];
        }

        public static string ToFormattedString(this long value)
        {
            return ToFormattedString((double) value);
        }

        public static string ToFormattedString(this int value)
        {
            return ToFormattedString((double) value);
        }

        /// <summary>
        /// Amounts below a million are written out in full, with thousands separators.
        /// </summary>
        public static string ToFormattedAmountString(this long value)
        {
            if (Math.Abs(value) < 1000000)
            {
                return value.ToString("#,0", CultureInfo.InvariantCulture);
            }

            return ToFormattedString(value);
        }

        public static string ToFormattedLevelString(this int level)
        {
            return "Lv. " + level;
        }
    }
}
