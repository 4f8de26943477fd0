/*
 * Adapts a delegate to the Google Maps camera-change listener, passing each new CameraPosition to
 * it. If the delegate is null, the callback does nothing.
 */
using System;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Object = Java.Lang.Object;

namespace DorraVex.Droid.Platform.Listeners
{
    public class OnCameraChangeListener : Object, GoogleMap.IOnCameraChangeListener
    {
        private readonly Action<CameraPosition> changeCamaraAction;

        public OnCameraChangeListener(Action<CameraPosition> changeCamaraAction) =>
            this.changeCamaraAction = changeCamaraAction;

        public void OnCameraChange(CameraPosition position)
        {
            changeCamaraAction?.Invoke(position);
        }
    }
}
