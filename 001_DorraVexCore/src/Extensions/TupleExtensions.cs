using System;

namespace DorraVex.Core.Extensions
{
    public static class TupleExtensions
    {
        /// <summary>
        /// Lets a Tuple returned by a manager be taken apart as var (result, error).
        /// </summary>
        public static void Deconstruct<T1, T2>(this Tuple<T1, T2> tuple, out T1 item1, out T2 item2)
        {
            item1 = tuple.Item1;
            item2 = tuple.Item2;
        }
    }
}
