/*
 * Lets a delegate supply a view's outline. Each GetOutline call from Android is forwarded with the
 * view and the Outline to fill in.
 */
using System;
using Android.Graphics;
using Android.Views;

namespace DorraVex.Droid.Platform.Providers
{
    public class OutlineProvider : ViewOutlineProvider
    {
        private readonly Action<View, Outline> _getOutline;

        public OutlineProvider(Action<View, Outline> getOutline)
        {
            _getOutline = getOutline;
        }

        public override void GetOutline(View view, Outline outline)
        {
            _getOutline.Invoke(view, outline);
        }
    }
}
