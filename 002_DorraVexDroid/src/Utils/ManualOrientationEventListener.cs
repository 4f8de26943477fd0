using Android.App;
using Android.Content.PM;
using Android.Views;

namespace DorraVex.Droid.Utils
{
    /// <summary>
    /// Turns a portrait-locked activity with the device, whether or not the system's
    /// auto-rotation is on: while enabled, each sensor reading sets the activity's requested
    /// orientation.
    /// </summary>
    public class ManualOrientationEventListener : OrientationEventListener
    {
        private readonly Activity _activity;

        public ManualOrientationEventListener(Activity activity) : base(activity)
        {
            _activity = activity;
        }

        /// <summary>
        /// The angle is 0 upright, 90 with the left side up and 270 with the right side up;
        /// upside down, and a device lying flat, leave the orientation as it is.
        /// </summary>
        public override void OnOrientationChanged(int orientation)
        {
            if (orientation == OrientationUnknown)
            {
                return;
            }

            ScreenOrientation requested;
            if (orientation >= 315 || orientation < 45)
            {
                requested = ScreenOrientation.Portrait;
            }
            else if (orientation < 135)
            {
                requested = ScreenOrientation.ReverseLandscape;
            }
            else if (orientation >= 225)
            {
                requested = ScreenOrientation.Landscape;
            }
            else
            {
                return;
            }

            if (_activity.RequestedOrientation != requested)
            {
                _activity.RequestedOrientation = requested;
            }
        }

        /// <summary>
        /// Stops following the device and locks the activity to the given orientation.
        /// </summary>
        public void ResetOrientation(ScreenOrientation orientation)
        {
            Disable();
            _activity.RequestedOrientation = orientation;
        }
    }
}
