// Stand-in for Android.Gms.Maps, Android.Gms.Maps.Model and the clustering of the maps utility
// library (Xamarin.GooglePlayServices.Maps, Maps.Utils): declarations only, for the Droid code's
// compile; nothing here runs.
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Gms.Maps.Model;

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback : IJavaObject
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public sealed class GoogleMap : Java.Lang.Object
    {
        public void MoveCamera(CameraUpdate update) { }
        /// <summary>
        /// AddMarker returns null in this stub, whereas the library returns the marker it added.
        /// </summary>
        public Marker AddMarker(MarkerOptions options) => null;
        public void Clear() { }
        public void SetOnCameraChangeListener(IOnCameraChangeListener listener) { }
        public void SetOnCameraIdleListener(IOnCameraIdleListener listener) { }
        public void SetOnMarkerClickListener(IOnMarkerClickListener listener) { }

        public interface IOnCameraChangeListener : IJavaObject
        {
            void OnCameraChange(CameraPosition position);
        }

        public interface IOnCameraIdleListener : IJavaObject
        {
        }

        public interface IOnMarkerClickListener : IJavaObject
        {
            bool OnMarkerClick(Marker marker);
        }
    }

    public sealed class CameraUpdate : Java.Lang.Object { }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => null;
        public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int padding) => null;
    }

    public class SupportMapFragment : AndroidX.Fragment.App.Fragment
    {
    }
}

namespace Android.Gms.Maps.Model
{
    public sealed class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public sealed class LatLngBounds : Java.Lang.Object
    {
        public sealed class Builder : Java.Lang.Object
        {
            public Builder Include(LatLng point) => this;
            public LatLngBounds Build() => null;
        }
    }

    public sealed class CameraPosition : Java.Lang.Object
    {
        /// <summary>
        /// Zoom is always 0 here, whereas the library gives the camera's zoom level.
        /// </summary>
        public float Zoom => 0;
    }

    public sealed class Marker : Java.Lang.Object
    {
        public Java.Lang.Object Tag { get; set; }
    }

    public sealed class MarkerOptions : Java.Lang.Object
    {
        public MarkerOptions SetPosition(LatLng latlng) => this;
        public MarkerOptions SetIcon(BitmapDescriptor iconDescriptor) => this;
    }

    public sealed class BitmapDescriptor : Java.Lang.Object { }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromBitmap(Bitmap image) => null;
    }
}

namespace Android.Gms.Maps.Utils.Clustering
{
    public interface IClusterItem : IJavaObject
    {
        LatLng Position { get; }
        string Title { get; }
        string Snippet { get; }
    }

    public class ClusterManager : Java.Lang.Object, GoogleMap.IOnCameraIdleListener, GoogleMap.IOnMarkerClickListener
    {
        public ClusterManager(Context context, GoogleMap map) { }
        public View.IClusterRenderer Renderer { get; set; }
        public void SetAnimation(bool animate) { }
        public void SetOnClusterItemClickListener(IOnClusterItemClickListener listener) { }
        public void AddItem(Java.Lang.Object item) { }
        public void ClearItems() { }
        /// <summary>
        /// This stub returns false and passes nothing to the item click listener. The library's
        /// ClusterManager hands a click on an item's marker to that listener.
        /// </summary>
        public bool OnMarkerClick(Marker marker) => false;

        public interface IOnClusterItemClickListener : IJavaObject
        {
            bool OnClusterItemClick(Java.Lang.Object p0);
        }
    }
}

namespace Android.Gms.Maps.Utils.Clustering.View
{
    public interface IClusterRenderer : IJavaObject { }

    public class DefaultClusterRenderer : Java.Lang.Object, IClusterRenderer
    {
        public DefaultClusterRenderer(Context context, GoogleMap map, ClusterManager clusterManager) { }
        /// <summary>
        /// The stub never calls this hook, whereas the library's renderer calls it before drawing
        /// each item's marker.
        /// </summary>
        protected virtual void OnBeforeClusterItemRendered(Java.Lang.Object item, MarkerOptions markerOptions) { }
    }
}
