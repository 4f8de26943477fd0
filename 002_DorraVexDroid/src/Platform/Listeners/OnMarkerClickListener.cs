/*
 * Wraps a delegate as a Google Maps marker-click listener. The constructor passes the delegate to
 * ThrowIfNull, and each click returns the delegate's result, which tells the map whether the click
 * was handled.
 */
using System;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using DorraVex.Core.Extensions;
using Object = Java.Lang.Object;

namespace DorraVex.Droid.Platform.Listeners
{
    public class OnMarkerClickListener : Object, GoogleMap.IOnMarkerClickListener
    {
        private readonly Func<Marker, bool> actionMarkerClick;

        public OnMarkerClickListener(Func<Marker, bool> actionMarkerClick)
        {
            this.actionMarkerClick = actionMarkerClick;
            actionMarkerClick.ThrowIfNull(nameof(actionMarkerClick));
        }

        public bool OnMarkerClick(Marker marker)
        {
            return actionMarkerClick(marker);
        }
    }
}
