using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using AndroidX.ViewPager.Widget;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.SearchResults.Search;
using DorraVex.Droid.Views.Fragments.Abstractions;
using DorraVex.Droid.Views.Fragments.MortgageSection;

namespace DorraVex.Droid.Views.Fragments.Search;

/// <summary>
/// Search results: the complexes tab and, for flats, the flats tab are pages of its pager
/// (ListSearchResultFragment, FlatsSearchResultFragment). It opens in the same hosts as the map
/// of the results.
/// </summary>
[MvxFragmentPresentation(
    typeof(MainViewModel),
    Resource.Id.home_content_frame, true,
    fragmentHostViewType: typeof(HomeFragment))]
[MvxFragmentPresentation(
    typeof(MainViewModel),
    Resource.Id.content_frame, true,
    fragmentHostViewType: typeof(SideMenuFragment))]
[MvxFragmentPresentation(
    typeof(MainViewModel),
    Resource.Id.mortgage_content_frame, true,
    fragmentHostViewType: typeof(MortgageMainFragment))]
public class SearchResultsFragment : BaseFragmentTitled<SearchResultsViewModel>
{
    #region Fields

    private readonly SortedDictionary<SearchResultType, ISearchResultViewModel> _pages = new SortedDictionary<SearchResultType, ISearchResultViewModel>();
    private ViewPager _viewPager;

    #endregion

    #region Constructors

    public SearchResultsFragment() : base(Resource.Layout.fragment_search_results)
    {
    }

    #endregion

    #region Protected methods

    protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
    {
        base.DoOnViewCreated(view, savedInstanceState);

        _viewPager = view.FindViewById<ViewPager>(Resource.Id.search_results_view_pager);
        _viewPager.PageSelected += OnPageSelected;

        // On Android the tabs are shown by navigation, into this view's pager, so they are asked
        // for each time the view is created, as MainActivity asks for its tabs.
        ViewModel.ShowInitialViewModelsCommand.Execute();
    }

    protected override void DoOnDestroyView()
    {
        _viewPager.PageSelected -= OnPageSelected;

        base.DoOnDestroyView();
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Each tab page hands its view model on when its view is created. Once every tab is here (the
    /// flats tab for flat searches only), they are the view model's Items in tab order, and the
    /// pager shows the tab that SelectSavedItem selects; a single tab is selected by Items itself.
    /// </summary>
    public void AddPage(ISearchResultViewModel page)
    {
        _pages[page.Type] = page;
        if (_pages.Count < (ViewModel.SearchPropertyType == PropertyType.Flat ? 2 : 1))
        {
            return;
        }

        ViewModel.Items = _pages.Values.ToList();
        if (_pages.Count > 1)
        {
            _viewPager.SetCurrentItem(ViewModel.SelectSavedItem(), false);
        }
    }

    #endregion

    #region Private methods

    private void OnPageSelected(object sender, ViewPager.PageSelectedEventArgs e)
    {
        ViewModel.SelectedItem = ViewModel.Items?[e.Position];
    }

    #endregion
}
