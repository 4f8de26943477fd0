/*
 * Maps each search filter item type to the drawable resource ID of its icon. Area, Object,
 * Developer and Metro each get a fixed icon.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;
using DorraVex.Core.ViewModels.SearchBuildings;

namespace DorraVex.Droid.Converters
{
    public class SearchFilterItemTypeValueConverter : MvxValueConverter<SearchFilterItemType, int>
    {
        protected override int Convert(SearchFilterItemType value, Type targetType, object parameter,
                                       CultureInfo culture)
        {
            switch (value)
            {
                case SearchFilterItemType.Area:
                    return Resource.Drawable.marker_outline;
                case SearchFilterItemType.Object:
                    return Resource.Drawable.statuses;
                case SearchFilterItemType.Developer:
                    return Resource.Drawable.magnify;
                case SearchFilterItemType.Metro:
                    return Resource.Drawable.image_outline;

                // A type with no case here gives -1. Generated Android resource IDs are positive,
                // so -1 never matches a real drawable.
                default:
                    return -1;
            }
        }
    }
}
