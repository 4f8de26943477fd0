/*
 * Shared format strings, plus an extension that formats any IFormattable with the ru-RU culture.
 */
using System;
using System.Globalization;

namespace DorraVex.Core.Helpers
{
    public static class CultureHelper
    {
        public const string NumberFormatWithoutDecimal = "N0";
        public const string NumberFormat = "N";
        public const string PercentFormat = "P";
        public const string SingleDecimalFormat = "F1";
        public static CultureInfo RuCulture => CultureInfo.GetCultureInfo("ru-RU");

        /// <summary>
        /// With ru-RU the decimal separator is a comma, so 2.5.ToRuString(SingleDecimalFormat)
        /// gives "2,5".
        /// </summary>
        public static string ToRuString<T>(this T formattable, string format)
            where T : IFormattable
        {
            return formattable.ToString(format, RuCulture);
        }
    }
}
