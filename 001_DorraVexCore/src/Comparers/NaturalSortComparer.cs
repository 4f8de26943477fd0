using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace DorraVex.Core.Comparers
{
    /// <summary>
    /// Orders strings the way people read numbers in them: "2" before "10", "кв. 9" before
    /// "кв. 11". Digit runs compare by value, other text without regard to case. Null comes first.
    /// </summary>
    public class NaturalSortComparer : IComparer<string>
    {
        private static readonly Regex Chunks = new Regex(@"\d+|\D+", RegexOptions.Compiled);

        private readonly bool _isAscending;

        /// <summary>
        /// isAscending false gives the reverse order.
        /// </summary>
        public NaturalSortComparer(bool isAscending = true)
        {
            _isAscending = isAscending;
        }

        public int Compare(string x, string y)
        {
            var result = CompareAscending(x, y);
            return _isAscending ? result : -result;
        }

        private static int CompareAscending(string x, string y)
        {
            if (ReferenceEquals(x, y))
                return 0;
            if (x == null)
                return -1;
            if (y == null)
                return 1;

            var xChunks = Chunks.Matches(x);
            var yChunks = Chunks.Matches(y);

            for (var i = 0; i < xChunks.Count && i < yChunks.Count; i++)
            {
                var xChunk = xChunks[i].Value;
                var yChunk = yChunks[i].Value;

                int result;
                if (char.IsDigit(xChunk[0]) && char.IsDigit(yChunk[0]))
                {
                    // By value without parsing, so any length of digits works: fewer significant
                    // digits is smaller, then digit by digit.
                    var xNumber = xChunk.TrimStart('0');
                    var yNumber = yChunk.TrimStart('0');
                    result = xNumber.Length != yNumber.Length
                        ? xNumber.Length.CompareTo(yNumber.Length)
                        : string.CompareOrdinal(xNumber, yNumber);
                    // "07" and "7" are the same number; the shorter text goes first.
                    if (result == 0)
                        result = xChunk.Length.CompareTo(yChunk.Length);
                }
                else
                {
                    result = string.Compare(xChunk, yChunk, StringComparison.CurrentCultureIgnoreCase);
                }

                if (result != 0)
                    return result;
            }

            return xChunks.Count.CompareTo(yChunks.Count);
        }
    }
}
