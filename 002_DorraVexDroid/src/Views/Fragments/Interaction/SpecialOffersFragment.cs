/*
 * Shows special offers in a banner pager, with dots from a CirclePageIndicator, and advances the
 * banner every five seconds while the fragment is resumed. OnResume creates the timer once and
 * starts it, and OnPause stops it, so the same timer and handler are reused across pauses. Each
 * tick runs on a timer thread, computes the next page there and posts the page change to the main
 * thread.
 */
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.CardView.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Core.Content;
using AndroidX.ViewPager.Widget;
using Bumptech.Glide;
using Bumptech.Glide.Request.Target;
using DK.Ostebaronen.Droid.ViewPagerIndicator;
using Google.Android.Material.TextField;
using MvvmCross;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters.Attributes;
using DorraVex.Core.Converters;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.SpecialOffers;
using DorraVex.Droid.Controls.BindablePager;
using DorraVex.Droid.Views.Fragments.Abstractions;
using DorraVex.Droid.Views.Fragments.MortgageSection;
using Timer = System.Timers.Timer;

namespace DorraVex.Droid.Views.Fragments.Interaction
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true, fragmentHostViewType: typeof(SideMenuFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.mortgage_content_frame, true, fragmentHostViewType: typeof(MortgageMainFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.cabinet_content_frame, true, fragmentHostViewType: typeof(CabinetFragment))]
    [Register("SpecialOffersFragment")]
    public class SpecialOffersFragment : BaseFragmentTitled<SpecialOffersViewModel>
    {
        /// <summary>
        /// Created lazily in OnResume and stopped, not disposed, in OnPause; OnPause expects
        /// OnResume to have created it.
        /// </summary>
        private Timer _swipeTimer;
        private BindableViewPager _banner;
        
        public SpecialOffersFragment() : base(Resource.Layout.fragment_special_offers)
        {
            // Lets the fragment take part in the activity's options menu.
            HasOptionsMenu = true;
        }

        protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
        {
            base.DoOnViewCreated(view, savedInstanceState);

            _banner = view.FindViewById<BindableViewPager>(Resource.Id.fragment_special_offers_banners);
            _banner.Adapter = new BindableViewPagerAdapter(Context, BindingContext);

            var indicator = view.FindViewById<CirclePageIndicator>(Resource.Id.circle_indicator);
            indicator.SetViewPager(_banner);
        }

        public override void OnResume()
        {
            base.OnResume();

            if (_swipeTimer == null)
            {
                _swipeTimer = new Timer();
                // The interval is in milliseconds, so the banner moves every 5 s. The Elapsed
                // handler is attached only once, when the timer is first made.
                _swipeTimer.Interval = 5000;
                _swipeTimer.Elapsed += SwipeBanner;
            }

            _swipeTimer.Start();
        }

        private void SwipeBanner(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Wraps from the last page back to the first: with three banners, page 1 goes to 2 and
            // page 2 goes to 0.
            var nextIndex = _banner.CurrentItem != _banner.Adapter.Count - 1 ? _banner.CurrentItem + 1 : 0;

            // System.Timers raises Elapsed on a pool thread, and the pager may only be changed on
            // the UI thread.
            Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() => { _banner.SetCurrentItem(nextIndex, true); });
        }

        public override void OnPause()
        {
            _swipeTimer.Stop();
            base.OnPause();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
