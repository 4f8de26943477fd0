using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Gms.Maps.Utils.Clustering;
using Android.Gms.Maps.Utils.Clustering.View;
using Android.Graphics;

namespace DorraVex.Droid.Views.Controls
{
    /// <summary>
    /// Cluster renderer that draws every single marker with the given pin bitmap; clusters keep
    /// the default look.
    /// </summary>
    public class MarkerIconRendered : DefaultClusterRenderer
    {
        private readonly BitmapDescriptor _markerIcon;

        public MarkerIconRendered(Context context, GoogleMap map, ClusterManager clusterManager, Bitmap markerIcon)
            : base(context, map, clusterManager)
        {
            _markerIcon = BitmapDescriptorFactory.FromBitmap(markerIcon);
        }

        protected override void OnBeforeClusterItemRendered(Java.Lang.Object item, MarkerOptions markerOptions)
        {
            base.OnBeforeClusterItemRendered(item, markerOptions);

            markerOptions.SetIcon(_markerIcon);
        }
    }
}
