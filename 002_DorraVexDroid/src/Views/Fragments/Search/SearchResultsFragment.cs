using Android.OS;
using Android.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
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
    #region Constructors

    public SearchResultsFragment() : base(Resource.Layout.fragment_search_results)
    {
    }

    #endregion

    #region Protected methods

    protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
    {
        base.DoOnViewCreated(view, savedInstanceState);

        // On Android the tabs are shown by navigation, into this view's pager, so they are asked
        // for each time the view is created, as MainActivity asks for its tabs.
        ViewModel.ShowInitialViewModelsCommand.Execute();
    }

    #endregion
}
