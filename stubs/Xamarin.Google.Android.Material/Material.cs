// Stand-in for Google.Android.Material (Xamarin.Google.Android.Material): declarations only, for
// the Droid code's compile; nothing here runs.
using System;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Google.Android.Material.BottomSheet
{
    /// <summary>
    /// The stub ignores the theme argument, whereas the library's BottomSheetDialog builds the
    /// dialog with the given theme.
    /// </summary>
    public class BottomSheetDialog : Dialog
    {
        public BottomSheetDialog(Context context) : base(context) { }
        public BottomSheetDialog(Context context, int theme) : base(context) { }
        protected BottomSheetDialog(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        protected BottomSheetDialog(Context context, bool cancelable, EventHandler cancelHandler) : base(context, cancelable, cancelHandler) { }
        protected BottomSheetDialog(Context context, bool cancelable, IDialogInterfaceOnCancelListener cancelListener) : base(context, cancelable, cancelListener) { }
    }
}

namespace Google.Android.Material.BottomNavigation
{
    public class BottomNavigationView : FrameLayout
    {
        public BottomNavigationView(Context context) : base(context) { }
        /// <summary>
        /// Menu is always null in this stub, whereas the library returns the menu the view holds.
        /// </summary>
        public IMenu Menu => null;
        public int SelectedItemId { get; set; }
        /// <summary>
        /// The stub never raises NavigationItemSelected, whereas the library raises it when the
        /// user selects an item.
        /// </summary>
        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;

        public class NavigationItemSelectedEventArgs : EventArgs
        {
            public IMenuItem Item => null;
            public bool Handled { get; set; }
        }
    }
}

namespace Google.Android.Material.TextField
{
    public class TextInputEditText : EditText
    {
        public TextInputEditText(Context context) : base(context) { }
    }

    public class TextInputLayout : LinearLayout
    {
        public TextInputLayout(Context context) : base(context) { }
        public EditText EditText => null;
        public void SetEndIconOnClickListener(View.IOnClickListener listener) { }
    }
}

namespace Google.Android.Material.Tabs
{
    public class TabLayout : HorizontalScrollView
    {
        public TabLayout(Context context) : base(context) { }
        public void SetupWithViewPager(AndroidX.ViewPager.Widget.ViewPager viewPager) { }
    }
}

namespace Google.Android.Material.Button
{
    // The Droid code imports this namespace and uses none of its types.
    public class MaterialButton : AndroidX.AppCompat.Widget.AppCompatButton
    {
        public MaterialButton(Context context) : base(context) { }
    }
}

namespace Google.Android.Material.Card
{
    // The Droid code imports this namespace and uses none of its types.
    public class MaterialCardView : AndroidX.CardView.Widget.CardView
    {
        public MaterialCardView(Context context) : base(context) { }
    }
}
