using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Zaltanix.Core.Game.Utils.ExtensionMethods
{
    /// <summary>
    /// Number, time and date formatting used by the menus.
    /// </summary>
    public static class ExtensionMethods
    {
        public enum TIME_UNIT
        {
            SECONDS,
            MINUTES,
            HOURS,
            DAYS
        }

        private static readonly int[] SECONDS_PER_UNIT = { 1, 60, 3600, 86400 };
        private static readonly string[] SHORT_TIME_NAMES = { "s", "m", "h", "d" };
        private static readonly string[] LONG_TIME_NAMES = { "second", "minute", "hour", "day" };
        private static readonly string[] BIG_NUMBER_UNITS = { "", "K", "M", "B", "T" };

        private static readonly NumberFormatInfo DOT_SEPARATED_FORMAT = new NumberFormatInfo
        {
            NumberGroupSeparator = ".",
            NumberDecimalSeparator = ","
        };

        private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Thousands separated by dots: 1234567 gives "1.234.567".
        /// </summary>
        public static string ToDotSeparated(this int value)
        {
            return value.ToString("N0", DOT_SEPARATED_FORMAT);
        }

        /// <summary>
        /// The whole part, thousands separated by dots: 1234567.8 gives "1.234.567".
        /// </summary>
        public static string ToDotSeparated(this double value)
        {
            return Math.Truncate(value).ToString("N0", DOT_SEPARATED_FORMAT);
        }

        /// <summary>
        /// A countdown as two-digit parts from a leading unit down to seconds, e.g. 3723 gives
        /// "01:02:03". The leading unit is the largest one the time reaches, but at least minUnit
        /// and at most maxUnit (larger amounts stay in it: 30 hours with maxUnit HOURS give
        /// "30:00:00"). With the defaults 65 gives "01:05"; with minUnit HOURS "00:01:05".
        /// A negative time shows as zero.
        /// </summary>
        public static string ToCronometer(this int seconds, TIME_UNIT maxUnit = TIME_UNIT.HOURS,
            TIME_UNIT minUnit = TIME_UNIT.MINUTES)
        {
            int remaining = Math.Max(seconds, 0);
            int leading = Math.Min(Math.Max(LargestUnitReached(remaining, maxUnit), (int)minUnit), (int)maxUnit);

            var parts = new List<string>();
            for (int unit = leading; unit >= 0; unit--)
            {
                parts.Add(AmountOf(remaining, unit, leading).ToString("00", CultureInfo.InvariantCulture));
            }
            return string.Join(":", parts);
        }

        /// <summary>
        /// The largest unit reached (at most maximumTimeUnit) and the next one when not zero,
        /// e.g. "3h 59m", "2h", "45s".
        /// </summary>
        public static string ToShortReadableTime(this int seconds, TIME_UNIT maximumTimeUnit = TIME_UNIT.DAYS)
        {
            int remaining = Math.Max(seconds, 0);
            int leading = LargestUnitReached(remaining, maximumTimeUnit);

            var text = new StringBuilder();
            text.Append(AmountOf(remaining, leading, leading)).Append(SHORT_TIME_NAMES[leading]);
            if (leading > 0)
            {
                int next = AmountOf(remaining, leading - 1, leading);
                if (next > 0)
                {
                    text.Append(' ').Append(next).Append(SHORT_TIME_NAMES[leading - 1]);
                }
            }
            return text.ToString();
        }

        public static string ToShortReadableTime(this float seconds, TIME_UNIT maximumTimeUnit = TIME_UNIT.DAYS)
        {
            return ((int)seconds).ToShortReadableTime(maximumTimeUnit);
        }

        /// <summary>
        /// Up to unitCount units in words from the largest one reached (at most maximumTimeUnit),
        /// leaving out those that are zero, e.g. "2 hours 30 minutes", "4 hours", "1 day".
        /// </summary>
        public static string ToLongReadableTime(this float seconds, int unitCount = 2,
            TIME_UNIT maximumTimeUnit = TIME_UNIT.DAYS)
        {
            int remaining = Math.Max((int)seconds, 0);
            int leading = LargestUnitReached(remaining, maximumTimeUnit);

            var parts = new List<string>();
            for (int unit = leading; unit >= 0 && unit > leading - unitCount; unit--)
            {
                int amount = AmountOf(remaining, unit, leading);
                if (amount > 0 || unit == leading)
                {
                    parts.Add(amount + " " + LONG_TIME_NAMES[unit] + (amount == 1 ? "" : "s"));
                }
            }
            return string.Join(" ", parts);
        }

        /// <summary>
        /// A big number as at most three significant digits (cut, not rounded) with its unit apart:
        /// 1500 gives "1.5" and "K", 2345678 gives "2.34" and "M", 999 gives "999" and "". After
        /// K, M, B and T come aa, ab ... az, ba ...
        /// </summary>
        public static string ToLongUnit(this double value, out string unit)
        {
            int unitIndex = 0;
            double scaled = Math.Abs(value);
            while (scaled >= 1000)
            {
                scaled /= 1000;
                unitIndex++;
            }

            double cut = CutToThreeDigits(scaled);
            // Repeated division can leave e.g. 999.99999 for a whole 1000.
            if (cut >= 1000)
            {
                scaled /= 1000;
                unitIndex++;
                cut = CutToThreeDigits(scaled);
            }

            unit = BigNumberUnit(unitIndex);
            string text = cut.ToString("0.##", CultureInfo.InvariantCulture);
            return value < 0 ? "-" + text : text;
        }

        /// <summary>
        /// Like ToLongUnit, with "/s" after the unit: 1500 gives "1.5" and "K/s".
        /// </summary>
        public static string ToPerSecondUnit(this double value, out string unit)
        {
            string text = value.ToLongUnit(out unit);
            unit += "/s";
            return text;
        }

        /// <summary>
        /// Unix seconds (UTC); a local time is converted to UTC first, any other is taken as UTC.
        /// </summary>
        public static int ToTimestamp(this DateTime date)
        {
            DateTime utc = date.Kind == DateTimeKind.Local ? date.ToUniversalTime() : date;
            return (int)Math.Floor((utc - UNIX_EPOCH).TotalSeconds);
        }

        /// <summary>
        /// The UTC date of Unix seconds.
        /// </summary>
        public static DateTime ToDate(this int timestamp)
        {
            return UNIX_EPOCH.AddSeconds(timestamp);
        }

        /// <summary>
        /// The enum value named by the string (case ignored), or defaultValue when it names none.
        /// </summary>
        public static T ToEnum<T>(this string value, T defaultValue) where T : struct
        {
            T result;
            if (Enum.TryParse(value, true, out result) && Enum.IsDefined(typeof(T), result))
            {
                return result;
            }
            return defaultValue;
        }

        private static int LargestUnitReached(int seconds, TIME_UNIT maxUnit)
        {
            for (int unit = (int)maxUnit; unit > 0; unit--)
            {
                if (seconds >= SECONDS_PER_UNIT[unit])
                {
                    return unit;
                }
            }
            return 0;
        }

        /// <summary>
        /// The amount of a unit in a time shown from the leading unit down: the leading unit takes
        /// everything above it, the others only what is left under the next larger unit.
        /// </summary>
        private static int AmountOf(int seconds, int unit, int leading)
        {
            if (unit == leading)
            {
                return seconds / SECONDS_PER_UNIT[unit];
            }
            return seconds % SECONDS_PER_UNIT[unit + 1] / SECONDS_PER_UNIT[unit];
        }

        /// <summary>
        /// At most three significant digits, the rest cut off: 2.3456 gives 2.34, 123.9 gives 123.
        /// </summary>
        private static double CutToThreeDigits(double value)
        {
            int decimals = value >= 100 ? 0 : value >= 10 ? 1 : 2;
            double factor = Math.Pow(10, decimals);
            // The small epsilon keeps e.g. 2.34 stored as 2.33999... from showing as 2.33.
            return Math.Floor(value * factor + 1e-6) / factor;
        }

        private static string BigNumberUnit(int unitIndex)
        {
            if (unitIndex < BIG_NUMBER_UNITS.Length)
            {
                return BIG_NUMBER_UNITS[unitIndex];
            }
            int letters = unitIndex - BIG_NUMBER_UNITS.Length;
            return new string(new[] { (char)('a' + letters / 26), (char)('a' + letters % 26) });
        }
    }
}
