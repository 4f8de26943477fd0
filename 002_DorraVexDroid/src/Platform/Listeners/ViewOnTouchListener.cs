/*
 * Adapts a delegate to Android's touch listener. The constructor checks the delegate with
 * ThrowIfNull using NullReferenceException, and each touch returns the delegate's result, telling
 * Android whether the event was consumed.
 */
using System;
using Android.Views;
using DorraVex.Core.Extensions;

namespace DorraVex.Droid.Platform.Listeners
{
    public class ViewOnTouchListener : Java.Lang.Object, View.IOnTouchListener
    {
        private readonly Func<View, MotionEvent, bool> onTouchAction;

        public ViewOnTouchListener(Func<View, MotionEvent, bool> onTouchAction)
        {
            onTouchAction.ThrowIfNull<NullReferenceException>(nameof(onTouchAction));
            this.onTouchAction = onTouchAction;
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            return this.onTouchAction(v, e);
        }
    }
}
