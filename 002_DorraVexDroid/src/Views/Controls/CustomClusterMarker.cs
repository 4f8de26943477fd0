using Android.Gms.Maps.Model;
using Android.Gms.Maps.Utils.Clustering;
using DorraVex.Core.ViewModels.SearchResults.Search;

namespace DorraVex.Droid.Views.Controls
{
    /// <summary>
    /// A search result as an item of the map's cluster manager; DataContext is the result's view
    /// model, which a tap on the marker selects.
    /// </summary>
    public class CustomClusterMarker : Java.Lang.Object, IClusterItem
    {
        public CustomClusterMarker(MapSearchResultItemViewModel item)
        {
            DataContext = item;
            Position = new LatLng(item.Latitude, item.Longitude);
            Title = item.Title;
            Snippet = item.DeveloperName;
        }

        public object DataContext { get; }

        public LatLng Position { get; }

        public string Title { get; }

        public string Snippet { get; }
    }
}
