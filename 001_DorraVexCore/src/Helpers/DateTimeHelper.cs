/*
 * Turns a month count into the first day of a month counted from the current year.
 */
using System;

namespace DorraVex.Core.Helpers
{
    public static class DateTimeHelper
    {
        /// <summary>
        /// Months are 1-based: 14 gives February of next year, 24 gives December of next year, and
        /// 12 or 0 give December of this year.
        /// </summary>
        public static DateTime FromTotalMonths(int totalMonths)
        {
            var currentYear = DateTime.Today.Year;

            var isTruncWithZero = totalMonths % 12 == 0;
            var month = isTruncWithZero ? 12 : totalMonths % 12;

            var year = currentYear;
            if (totalMonths > 12)
            {
                year += totalMonths / 12;
                year -= isTruncWithZero ? 1 : 0;
            }
                        
            return new DateTime(year, month, 1);
        }
    }
}
