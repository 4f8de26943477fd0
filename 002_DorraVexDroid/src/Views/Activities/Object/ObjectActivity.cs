/*
 * Fragment that shows an object's details in any of five host frames. On view creation it binds a
 * banner pager whose scroll position feeds the view model's SelectedIndex and lays the finishing
 * list out horizontally. It also hides the sections that commercial objects lack and hooks a tap
 * handler to the terms header. Each tap reports an analytics event and animates the terms block's
 * height between zero and 171 dp over 500 ms. _termsContainerOpen and the arrow's visibility
 * together track which of the two states the block is in.
 */
using System;
using Android.Animation;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager.Widget;
using MvvmCross;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.ViewModels;
using DorraVex.Droid.Controls.BindablePager;
using DorraVex.Droid.Extensions;
using DorraVex.Droid.Views.Activities.Cabinet;
using DorraVex.Droid.Views.Fragments;
using DorraVex.Droid.Views.Fragments.Abstractions;
using DorraVex.Droid.Views.Fragments.Interaction;
using DorraVex.Droid.Views.Fragments.MortgageSection;

namespace DorraVex.Droid.Views.Activities.Object
{
    /// <summary>
    /// Each attribute lets the presenter place the fragment in a different host's content frame,
    /// and the true argument adds it to the back stack.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_home_frame, true, fragmentHostViewType: typeof(HomeFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_cabinet_frame, true, fragmentHostViewType: typeof(CabinetFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_basket_frame, true, fragmentHostViewType: typeof(BasketFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_mortgage_frame, true, fragmentHostViewType: typeof(MortgageMainFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_global_frame, true, fragmentHostViewType: typeof(SideMenuFragment))]
    public class ObjectActivity : BaseFragmentTitled<DorraVex.Core.ViewModels.SearchResults.Object.ObjectViewModel>
    {
        private MvxRecyclerView finishingRecycler;

        private View termsContainerView;
        private LinearLayout termsAnimatedContainerView;
        private View termsArrowView;

        /// <summary>
        /// Starts false, so the first tap opens the terms block.
        /// </summary>
        private bool _termsContainerOpen;

        public ObjectActivity() : base(Resource.Layout.fragment_axy_object)
        {
        }

        protected override void DoOnViewCreated(View view, Bundle? savedInstanceState)
        {
            base.DoOnViewCreated(view, savedInstanceState);

            var bannerPager = view.FindViewById<BindableViewPager>(Resource.Id.nest_inflater_banner);
            bannerPager.Adapter = new BindableViewPagerAdapter(Context, BindingContext);
            bannerPager.PageScrolled += BannerPageScrolled;

            finishingRecycler = view.FindViewById<MvvmCross.DroidX.RecyclerView.MvxRecyclerView>(Resource.Id.nest_finishing_rv);
            // Настройка RecyclerView для горизонтальной прокрутки
            finishingRecycler.SetLayoutManager(new LinearLayoutManager(view.Context, LinearLayoutManager.Horizontal, false));

            // Commercial objects have no flat details, building name or finishing block, so those
            // sections are removed from layout entirely.
            if (ViewModel.ObjectBuildingType == BuildingType.Commercial)
            {
                view.FindViewById(Resource.Id.obj_view_flat_details).Visibility = ViewStates.Gone;
                view.FindViewById(Resource.Id.obj_view_building_name_ll).Visibility = ViewStates.Gone; // название строения (условия рассрочки, субсидии)
                view.FindViewById(Resource.Id.nest_finishing_cv).Visibility = ViewStates.Gone; // отделка стен пола потолка
            }

            termsContainerView = view.FindViewById<View>(Resource.Id.obj_view_name_chevron_cl);
            termsAnimatedContainerView = view.FindViewById<LinearLayout>(Resource.Id.obj_view_building_name_descr_ll);
            termsArrowView = view.FindViewById<View>(Resource.Id.obj_view_name_chevron_iv);

            termsContainerView.Click += ShowTermsContainerAnimated;
        }

        private void BannerPageScrolled(object sender, ViewPager.PageScrolledEventArgs e)
        {
            // PageScrolled fires repeatedly while the user drags, and Position is the leftmost
            // visible page. SelectedIndex therefore follows the pager during the swipe, not only
            // once it settles.
            ViewModel.SelectedIndex = e.Position;
        }

        /// <summary>
        /// Builds an animator but does not start it. The animator writes each interpolated value
        /// into the view's layout height, and assigning LayoutParameters back makes the view
        /// re-measure on every frame.
        /// </summary>
        private ValueAnimator AnimateCollapse(int from, int to, int duration, View animatedView)
        {
            ValueAnimator animator = ValueAnimator.OfInt(from, to);
            animator.SetDuration(duration);

            animator.Update += delegate
            {
                int value = (int)animator.AnimatedValue;
                ViewGroup.LayoutParams layoutParams = animatedView.LayoutParameters;
                layoutParams.Height = value;
                animatedView.LayoutParameters = layoutParams;
            };

            return animator;
        }

        private void ShowTermsContainerAnimated(object sender, EventArgs e)
        {
            // Reported on every tap, whether the tap opens or closes the block.
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_descBuilding_btn_ConditionUnited");

            _termsContainerOpen = !_termsContainerOpen;

            // While the arrow is visible, a tap always ends in the open state: if the toggle just
            // made the flag false, it is flipped back. For example, flag true with the arrow
            // visible becomes false after the toggle, then true again, and the block expands.
            if (termsArrowView.Visibility == ViewStates.Visible && !_termsContainerOpen)
            {
                _termsContainerOpen = !_termsContainerOpen;
            }

            // The arrow is hidden while the block is open and shown while it is closed, and that
            // is the state the check above reads on the next tap.
            termsArrowView.Visibility = _termsContainerOpen ? ViewStates.Invisible : ViewStates.Visible;
            if (_termsContainerOpen)
            {
                // Both directions start from a fixed edge, 0 or the full 171 dp, rather than from
                // the current height, so the block always ends at exactly one of those two
                // heights.
                AnimateCollapse(0, (int)Application.Context.DpToPx(171f), 500,
                        termsAnimatedContainerView)
                    .Start();
            }
            else
            {
                AnimateCollapse((int)Application.Context.DpToPx(171f), 0, 500,
                        termsAnimatedContainerView)
                    .Start();
            }
        }
    }
}
