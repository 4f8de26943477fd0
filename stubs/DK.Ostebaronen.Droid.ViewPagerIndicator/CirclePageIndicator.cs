// Stand-in for DK.Ostebaronen.Droid.ViewPagerIndicator: declarations only, for the Droid code's
// compile; nothing here runs.
using Android.Content;
using Android.Views;

namespace DK.Ostebaronen.Droid.ViewPagerIndicator
{
    public class CirclePageIndicator : View
    {
        public CirclePageIndicator(Context context) : base(context) { }
        public void SetViewPager(AndroidX.ViewPager.Widget.ViewPager view) { }
    }
}
