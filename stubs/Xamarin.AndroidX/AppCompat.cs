// Stand-in for AndroidX.AppCompat, CardView, ConstraintLayout, DrawerLayout and
// SwipeRefreshLayout (Xamarin.AndroidX.*): declarations only, for the Droid code's compile.
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
        public AppCompatActivity() { }
        protected AppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>
        /// SupportActionBar is always null here, even after SetSupportActionBar, which does
        /// nothing; AppCompat returns the action bar that wraps the toolbar that was set.
        /// </summary>
        public virtual ActionBar SupportActionBar => null;
        public virtual void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar) { }
    }

    public class AlertDialog : Android.App.Dialog
    {
        protected AlertDialog(Context context) : base(context) { }

        public class Builder : Java.Lang.Object
        {
            public Builder(Context context) { }
            public Builder SetMessage(string message) => this;
            public Builder SetPositiveButton(string text, EventHandler<Android.App.DialogClickEventArgs> handler) => this;
            public Builder SetNegativeButton(string text, EventHandler<Android.App.DialogClickEventArgs> handler) => this;
            public Builder SetNeutralButton(string text, EventHandler<Android.App.DialogClickEventArgs> handler) => this;
            /// <summary>
            /// Create gives null, and the builder keeps none of its message or buttons; AppCompat
            /// returns a dialog built from them.
            /// </summary>
            public AlertDialog Create() => null;
        }
    }

    public abstract class ActionBar : Java.Lang.Object
    {
        public abstract string Title { get; set; }
        public abstract void SetDisplayHomeAsUpEnabled(bool showHomeAsUp);
        public virtual void SetHomeAsUpIndicator(int resId) { }
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
        public string Title { get; set; }
        public Drawable NavigationIcon { get; set; }
        public event EventHandler<NavigationClickEventArgs> NavigationClick;

        public class NavigationClickEventArgs : EventArgs { }
    }

    public class AppCompatButton : Button
    {
        public AppCompatButton(Context context) : base(context) { }
    }
}

namespace AndroidX.CardView.Widget
{
    public class CardView : FrameLayout
    {
        public CardView(Context context) : base(context) { }
    }
}

namespace AndroidX.ConstraintLayout.Widget
{
    public class ConstraintLayout : ViewGroup
    {
        public ConstraintLayout(Context context) : base(context) { }

        public new class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public string DimensionRatio { get; set; }
        }
    }

    public class Group : View
    {
        public Group(Context context) : base(context) { }
    }
}

namespace AndroidX.DrawerLayout.Widget
{
    // The Droid code imports this namespace and uses none of its types.
    public class DrawerLayout : ViewGroup
    {
        public DrawerLayout(Context context) : base(context) { }
    }
}

namespace AndroidX.SwipeRefreshLayout.Widget
{
    public class CircularProgressDrawable : Drawable
    {
        public CircularProgressDrawable(Context context) { }
        public float StrokeWidth { get; set; }
        public float CenterRadius { get; set; }
        public void Start() { }
        public void SetColorSchemeColors(params int[] colors) { }
        public override void Draw(Android.Graphics.Canvas canvas) { }
    }
}
