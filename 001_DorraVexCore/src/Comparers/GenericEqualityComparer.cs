using System;
using System.Collections.Generic;

namespace DorraVex.Core.Comparers
{
    /// <summary>
    /// Equality given by a function, for Distinct and the like on types that don't define it.
    /// Every item has the same hash code, so the function alone decides.
    /// </summary>
    public class GenericEqualityComparer<T> : IEqualityComparer<T>
    {
        private readonly Func<T, T, bool> _equals;

        public GenericEqualityComparer(Func<T, T, bool> equals)
        {
            _equals = equals;
        }

        public bool Equals(T x, T y) => _equals(x, y);

        public int GetHashCode(T obj) => 0;
    }
}
