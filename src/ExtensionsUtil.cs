using System;
using System.Globalization;
using Zaltanix.Core.Game.Utils.ExtensionMethods;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// Big numbers with their unit apart, in the game's shorter forms of ExtensionMethods.ToLongUnit
    /// (which shows at most three significant digits, e.g. 2345678 as "2.34" and "M").
    /// </summary>
    public static class ExtensionsUtil
    {
        private const string PER_MINUTE = "/min";

        /// <summary>
        /// At most one decimal: 2345678 gives "2.3" and "M", 999 gives "999" and "".
        /// </summary>
        public static string ToShortUnit(this double value, out string unit)
        {
            return Cut(value.ToLongUnit(out unit), 1);
        }

        /// <summary>
        /// No decimals, the unit followed by "/min": 1500 gives "1" and "K/min".
        /// </summary>
        public static string ToNoDecimalsPerMinuteUnit(this double value, out string unit)
        {
            string text = Cut(value.ToLongUnit(out unit), 0);
            unit += PER_MINUTE;
            return text;
        }

        /// <summary>
        /// No decimals once a unit is needed, else at most one: 2345 gives "2" and "K", 12.55
        /// gives "12.5" and "".
        /// </summary>
        public static string ToShortNoDecimalsInUnit(double value, out string unit)
        {
            string text = value.ToLongUnit(out unit);
            return Cut(text, unit.Length > 0 ? 0 : 1);
        }

        /// <summary>
        /// No decimals: 1000000 gives "1" and "M", 2345678 gives "2" and "M".
        /// </summary>
        public static string ToLongNoDecimalsUnit(double value, out string unit)
        {
            return Cut(value.ToLongUnit(out unit), 0);
        }

        /// <summary>
        /// The number ToLongUnit wrote, with its decimals cut to at most that many.
        /// </summary>
        private static string Cut(string longUnitText, int decimals)
        {
            double number = double.Parse(longUnitText, CultureInfo.InvariantCulture);
            double factor = Math.Pow(10, decimals);
            double cut = Math.Truncate(Math.Round(number * factor, 6)) / factor;
            return cut.ToString(decimals > 0 ? "0.#" : "0", CultureInfo.InvariantCulture);
        }
    }
}
