using System;
using Newtonsoft.Json;

namespace DorraVex.Core.Extensions
{
    public static class ObjectExtensions
    {
        public static bool IsNull(this object value) => value == null;

        public static bool IsNotNull(this object value) => value != null;

        /// <summary>
        /// Throws ArgumentNullException naming the argument when the value is null.
        /// </summary>
        public static void ThrowIfNull(this object value, string name)
        {
            if (value == null)
                throw new ArgumentNullException(name);
        }

        /// <summary>
        /// Throws a TException whose message names the value when the value is null.
        /// </summary>
        public static void ThrowIfNull<TException>(this object value, string name)
            where TException : Exception
        {
            if (value == null)
                throw (TException)Activator.CreateInstance(typeof(TException), $"{name} is null");
        }

        /// <summary>
        /// A copy that shares no objects with the source, made by a JSON round trip: only public
        /// properties that JSON can carry are copied. Null gives null.
        /// </summary>
        public static T DeepClone<T>(this T source)
        {
            if (source == null)
                return default;

            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));
        }
    }
}
