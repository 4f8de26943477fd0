/*
 * Immutable date-time interval implementing IRange<DateTime>; both containment checks treat the
 * start and end bounds as inclusive.
 */
using System;

namespace DorraVex.Core.Data.Entity
{
    public class DateTimeRange : IRange<DateTime>
    {
        public DateTimeRange(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }

        public DateTime Start { get; private set; }
        public DateTime End { get; private set; }

        /// <summary>
        /// Example: a range from day 1 to day 10 includes both day 1 and day 10; start is never
        /// checked against end, so a reversed range includes nothing.
        /// </summary>
        public bool Includes(DateTime value) => Start <= value && value <= End;
        public bool Includes(IRange<DateTime> range) => Start <= range.Start && range.End <= End;
    }
}
