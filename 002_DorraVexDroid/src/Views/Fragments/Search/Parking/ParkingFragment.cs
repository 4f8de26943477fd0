/*
 * Lists parkings grouped under headers, with an image banner above them, for MainViewModel in the
 * Home, side-menu or mortgage content frame. DoOnViewCreated wires a recycler view with two
 * templates and a bindable view pager. The pager's scroll events feed the selected image index
 * back to ParkingViewModel; this class makes no other bindings.
 */
using Android.OS;
using Android.Views;
using AndroidX.CardView.Widget;
using AndroidX.ViewPager.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.DroidX.RecyclerView.ItemTemplates;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.SearchResults.Search.Parkings;
using DorraVex.Droid.Adapter;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Controls.BindablePager;
using DorraVex.Droid.Views.Controls;
using DorraVex.Droid.Views.Fragments.Abstractions;

namespace DorraVex.Droid.Views.Fragments.Search.Parking;

[MvxFragmentPresentation(
    typeof(MainViewModel),
    Resource.Id.content_frame,
    true,
    fragmentHostViewType: typeof(HomeFragment))]
[MvxFragmentPresentation(typeof(MainViewModel),
    Resource.Id.content_frame,
    true,
    fragmentHostViewType: typeof(SideMenuFragment))]
[MvxFragmentPresentation(typeof(MainViewModel),
    Resource.Id.mortgage_content_frame,
    true,
    fragmentHostViewType: typeof(MortgageSection.MortgageMainFragment))]
public class ParkingFragment : BaseFragmentTitled<ParkingViewModel>
{
    #region Fields

    private CustomPageableRecyclerView _recyclerView;

    #endregion

    #region Constructors

    public ParkingFragment() : base(Resource.Layout.fragment_search_parkings)
    {
    }

    #endregion

    #region Protected methods

    protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
    {
        base.DoOnViewCreated(view, savedInstanceState);

        _recyclerView = view.FindViewById<CustomPageableRecyclerView>(Resource.Id.recyclerView);
        _recyclerView.Adapter = new RecycleViewBindableAdapter((IMvxAndroidBindingContext)BindingContext);
        // Each item is matched by its view model type: ParkingItemViewModel rows use
        // item_parkings, and ParkingGroupViewModel headers use item_parkings_header.
        _recyclerView.ItemTemplateSelector = new TemplateSelector()
            .AddElement<ParkingItemViewModel, ParkingItemViewHolder>(Resource.Layout.item_parkings)
            .AddElement<ParkingGroupViewModel, ParkingGroupViewHolder>(Resource.Layout.item_parkings_header);

        var viewpager = view.FindViewById<BindableViewPager>(Resource.Id.viewPager);
        viewpager.Adapter = new BindableViewPagerAdapter(view.Context, BindingContext);
        viewpager.PageScrolled += BannerPageScrolled;

        var frameLayout = view.FindViewById<CardView>(Resource.Id.cardView_viewpager);
        // The card is hidden as Invisible, so it keeps its layout space.
        frameLayout.Visibility = ViewStates.Invisible;
    }

    /// <summary>
    /// PageScrolled fires repeatedly during a swipe and reports the first page currently visible.
    /// So ImageSelectedIndex stays 0 while swiping from page 0 to page 1, and becomes 1 once page 1
    /// fills the pager.
    /// </summary>
    private void BannerPageScrolled(object sender, ViewPager.PageScrolledEventArgs e)
    {
        ViewModel.ImageSelectedIndex = e.Position;
    }

    #endregion
}
