/*
 * Flips a bool to its opposite; one shared instance, created on first use of Instance, hands the
 * static Convert to the base converter.
 */
using DorraVex.Core.Data.Enums;
using System;

namespace DorraVex.Core.Converters
{
    public class BoolInvertionConverter : BaseValueConverter<bool, bool>
    {
        private static BoolInvertionConverter instance;

        private BoolInvertionConverter() : base(Convert) { }
        public static BoolInvertionConverter Instance => instance ?? (instance = new BoolInvertionConverter());

        private static bool Convert(bool value)
        {
            return !value;
        }
    }
}
