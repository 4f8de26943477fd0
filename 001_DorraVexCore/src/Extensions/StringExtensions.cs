using System;
using System.Globalization;
using System.Linq;
using DorraVex.Core.Helpers;
using DorraVex.Core.Resources;

namespace DorraVex.Core.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// A cost sent as text ("5400000" or "5400000.00") shown as ToCostString shows numbers:
        /// "5 400 000". Text that is not a number is returned as it is, null as "".
        /// </summary>
        public static string ToCostString(this string cost)
        {
            if (string.IsNullOrWhiteSpace(cost))
                return string.Empty;

            return TryParseCost(cost, out var value) ? value.ToRuString(CultureHelper.NumberFormatWithoutDecimal) : cost;
        }

        /// <summary>
        /// Reads a number with either a dot or a comma as decimal separator, e.g. a coordinate
        /// "55.7512"; text that is not a number gives 0.
        /// </summary>
        public static double ToDouble(this string value)
        {
            return double.TryParse(value?.Trim().ReplaceCommaWithDot(), NumberStyles.Float, CultureInfo.InvariantCulture, out var result)
                ? result
                : 0;
        }

        /// <summary>
        /// Reads a cost as typed or as shown by ToCostString and ToFullCostString: spaces are
        /// ignored, kopecks are rounded, so "1 500 000" gives 1500000 and "35 412,57" gives
        /// 35413. False for text that is not a number or does not fit an int.
        /// </summary>
        public static bool TryParseCostInt(this string cost, out int result)
        {
            result = 0;
            if (!TryParseCost(cost, out var value))
                return false;

            value = Math.Round(value, MidpointRounding.AwayFromZero);
            if (value < int.MinValue || value > int.MaxValue)
                return false;

            result = (int)value;
            return true;
        }

        /// <summary>
        /// As TryParseCostInt, but text that is not a cost throws a FormatException.
        /// </summary>
        public static int ParseCostInt(this string cost)
        {
            if (!cost.TryParseCostInt(out var result))
                throw new FormatException($"\"{cost}\" is not a cost");

            return result;
        }

        /// <summary>
        /// Reads a decimal such as a rate typed as "7,5" or "7.5".
        /// </summary>
        public static bool TryParseDecimal(this string value, out decimal result)
        {
            return decimal.TryParse(value?.Trim().ReplaceCommaWithDot(), NumberStyles.Number, CultureInfo.InvariantCulture, out result);
        }

        /// <summary>
        /// Reads a number such as a cost sent as "4500000.7" or "4500000,7".
        /// </summary>
        public static bool TryParseFloat(this string value, out float result)
        {
            return float.TryParse(value?.Trim().ReplaceCommaWithDot(), NumberStyles.Float, CultureInfo.InvariantCulture, out result);
        }

        public static string ReplaceCommaWithDot(this string value) => value.Replace(',', '.');

        /// <summary>
        /// True when the text is made only of the digits 0-9, e.g. the room count "3"; false for
        /// "C", "" or null.
        /// </summary>
        public static bool IsNumeric(this string value) => !string.IsNullOrEmpty(value) && value.All(c => c >= '0' && c <= '9');

        /// <summary>
        /// Surname followed by initials: "Иванов Иван Иванович" gives "Иванов И. И.". A single
        /// word is returned as it is.
        /// </summary>
        public static string ToShortFioForm(this string fio)
        {
            if (string.IsNullOrWhiteSpace(fio))
                return fio;

            var parts = fio.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var initials = parts.Skip(1).Select(part => $"{char.ToUpper(part[0])}.");

            return string.Join(" ", new[] { parts[0] }.Concat(initials));
        }

        /// <summary>
        /// "январь" gives "Январь"; null or "" is returned as it is.
        /// </summary>
        public static string FirstCharToUpper(this string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            return char.ToUpper(value[0], CultureHelper.RuCulture) + value.Substring(1);
        }

        /// <summary>
        /// A completion date ("2025-12-31" or "31.12.2025") as the quarter it falls in, "4 кв.
        /// 2025", or "Сдан" when the date has passed. Text that is not a date is returned as it
        /// is, null as "".
        /// </summary>
        public static string GetDeliveryDatePresentation(this string date)
        {
            if (string.IsNullOrWhiteSpace(date))
                return string.Empty;

            // The Russian culture reads both "31.12.2025" and the ISO "2025-12-31".
            if (!DateTime.TryParse(date, CultureHelper.RuCulture, DateTimeStyles.None, out var completion))
                return date;

            if (completion.Date <= DateTime.Today)
                return AppStrings.DeliveredString;

            return string.Format(AppStrings.QuarterAndYearFormat, (completion.Month - 1) / 3 + 1, completion.Year);
        }

        /// <summary>
        /// Whitespace (ordinary and non-breaking spaces, as ToCostString writes) is dropped and a
        /// comma is taken as the decimal separator.
        /// </summary>
        private static bool TryParseCost(string cost, out decimal value)
        {
            value = 0;
            if (string.IsNullOrWhiteSpace(cost))
                return false;

            var digits = new string(cost.Where(c => !char.IsWhiteSpace(c)).ToArray()).ReplaceCommaWithDot();

            return decimal.TryParse(digits, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out value);
        }
    }
}
