/*
 * Turns the shared building-filter screen into a form for commercial property. After the base sets
 * up the view, it hides the residential-only sections (keys date, cost per meter, kitchen area,
 * rooms, mortgage, apartment types and several option rows), shows the additional filters and the
 * city picker, and lets the view model turn the search button on or off. The attribute hosts it as
 * a tab page inside the home fragment's view pager.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using DK.Ostebaronen.Droid.ViewPagerIndicator;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.ViewModels.SearchBuildings;
using DorraVex.Droid.Extensions;

namespace DorraVex.Droid.Views.Fragments
{
    [MvxTabLayoutPresentation("Коммерческие", Resource.Id.HomeViewPager, Resource.Id.main_toolbar, null, false, null, false, FragmentHostViewType = typeof(HomeFragment))]
    [Android.Runtime.Register("CommercialBuildingsFragment")]
    public class CommercialBuildingsFragment : BaseBuildingsFilterFragment<CommercialBuildingsFilterViewModel>
    {
        public CommercialBuildingsFragment()
          : base(Resource.Layout.fragment_search_buildings_commercial)
        { }

        protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
        {
            // The base call runs first because the container fields hidden below come from the
            // base class and are used only once it has set up the view.
            base.DoOnViewCreated(view, savedInstanceState);

            keysDateContainer.Visibility = ViewStates.Gone;
            areaMeterCostContainer.Visibility = ViewStates.Gone;
            kitchenAreaContainer.Visibility = ViewStates.Gone;
            roomAmountContainer.Visibility = ViewStates.Gone;
            mortgageSelectionContainer.Visibility = ViewStates.Gone;
            view.FindViewById(Resource.Id.general_flats_filters_container).Visibility = ViewStates.Gone;

            // The "more filters" toggle is hidden while the additional filters are made visible,
            // so on this page they are always expanded and cannot be collapsed.
            moreFiltersContainer.Visibility = ViewStates.Gone;
            _additionalFiltersContainer.Visibility = ViewStates.Visible;
            view.FindViewById(Resource.Id.filters_agent_in_order_container).Visibility = ViewStates.Gone;
            view.FindViewById(Resource.Id.filters_check_actual).Visibility = ViewStates.Gone;

            view.FindViewById(Resource.Id.filters_geotag_period_container).Visibility = ViewStates.Gone;
            view.FindViewById(Resource.Id.filters_notification).Visibility = ViewStates.Gone;
            view.FindViewById(Resource.Id.filters_school_container).Visibility = ViewStates.Gone;
            view.FindViewById(Resource.Id.filter_cities_container).Visibility = ViewStates.Visible;

            apartmentContainer.Visibility = ViewStates.Gone;

            // Assigning the callback replaces any earlier one. The view model then decides when
            // searching is allowed and pushes that state straight to the button.
            ViewModel.OnSetSearchButtonState = (state) => 
            {
                showButton.Enabled = state;
            };
        }

        protected override void DoBind()
        {
            base.DoBind();
            // The set is applied with no bindings of its own, so everything bound on this page
            // comes from the base DoBind.
            var set = this.CreateBindingSet<CommercialBuildingsFragment, CommercialBuildingsFilterViewModel>();
            set.Apply();
        }
    }
}
