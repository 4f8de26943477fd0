/*
 * Forwards each pinch-scale event to a delegate, then returns the base listener's result.
 */
using Android.Views;
using System;

namespace DorraVex.Droid.Listeners
{
    public class ScaleListener : ScaleGestureDetector.SimpleOnScaleGestureListener
    {
        private readonly Action<ScaleGestureDetector> scaleFunc;

        public ScaleListener(Action<ScaleGestureDetector> scaleFunc)
        {
            this.scaleFunc = scaleFunc;
        }

        public override bool OnScale(ScaleGestureDetector detector)
        {
            // A null delegate is skipped without error.
            scaleFunc?.Invoke(detector);
            return base.OnScale(detector);
        }
    }
}
