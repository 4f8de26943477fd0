using System;
using System.Globalization;
using MvvmCross.Converters;

namespace DorraVex.Core.Converters
{
    /// <summary>
    /// Picks one of two values set on the converter, TrueValue or FalseValue, by the bound flag;
    /// for example two drawable ids for a button's on and off states.
    /// </summary>
    public class BoolToStateGenericConverter<T> : MvxValueConverter<bool, T>
    {
        public T TrueValue { get; set; }

        public T FalseValue { get; set; }

        protected override T Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? TrueValue : FalseValue;
        }
    }
}
