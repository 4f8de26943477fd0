// Stand-in for Android.Flexbox (Xamarin.Android.FlexboxLayout): declarations only, for the
// Droid code's compile; nothing here runs.
using Android.Content;
using AndroidX.RecyclerView.Widget;

namespace Android.Flexbox
{
    public class FlexboxLayoutManager : RecyclerView.LayoutManager
    {
        public FlexboxLayoutManager(Context context) { }
    }
}
