using System;

namespace DorraVex.Core.Extensions
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Months counted from January of the current year, the reverse of
        /// DateTimeHelper.FromTotalMonths: this year's March gives 3, next year's January 13. The
        /// day is ignored.
        /// </summary>
        public static int GetTotalMonths(this DateTime date) => (date.Year - DateTime.Today.Year) * 12 + date.Month;
    }
}
