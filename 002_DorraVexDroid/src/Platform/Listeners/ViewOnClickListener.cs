/*
 * Adapts an async delegate to Android's click listener. The returned Task is not awaited, so the
 * catch only sees exceptions thrown before the delegate's first await.
 */
using System;
using System.Threading.Tasks;
using Android.Views;

namespace DorraVex.Droid.Platform.Listeners
{
    public class ViewOnClickListener : Java.Lang.Object, View.IOnClickListener
    {
        private readonly Func<View, Task> onClickAction;

        public ViewOnClickListener(Func<View, Task> onClickAction)
        {
            this.onClickAction = onClickAction;
        }

        public void OnClick(View v)
        {
            try
            {
                this.onClickAction?.Invoke(v);
            }
            catch (Exception)
            {
            }
        }
    }
}
