/*
 * Gives the drawable resource id for a complexes view type, for binding to an image. Grid and
 * Planning have their own icons, and every other value gets the list icon.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;
using DorraVex.Core.Data.Enums;

namespace DorraVex.Droid.Converters
{
    /// <summary>
    /// Maps each way of showing a complex's flats to the icon resource of its option.
    /// </summary>
    public class ComplexViewTypeToDrawableIdConverter : MvxValueConverter<ComplexesViewType, int>
    {
        /// <summary>
        /// Shared instance for bindings made in code; the converter keeps no state.
        /// </summary>
        public static ComplexViewTypeToDrawableIdConverter Instance { get; } = new ComplexViewTypeToDrawableIdConverter();

        protected override int Convert(ComplexesViewType value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case ComplexesViewType.Grid:
                    return Resource.Drawable.ic_view_type_grid;
                case ComplexesViewType.Planning:
                    return Resource.Drawable.ic_view_type_planning;
                default:
                    return Resource.Drawable.ic_view_type_list;
            }
        }
    }
}
