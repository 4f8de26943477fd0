/*
 * Fills the complexes tab of the search results. It registers its view model with the parent
 * SearchResultsFragment, then binds the pageable recycler so each LifeComplexItemViewModel shows
 * as LifeBlockItemViewHolder in life_block_item_layout.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.ViewModels.SearchResults;
using DorraVex.Core.ViewModels.SearchResults.Search;
using DorraVex.Droid.Adapter;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Views.Controls;
using DorraVex.Droid.Views.Fragments.Abstractions;

namespace DorraVex.Droid.Views.Fragments.Search;

/// <summary>
/// The complexes tab of SearchResultsFragment.
/// </summary>
[MvxTabLayoutPresentation(
    "КОРПУСА",
    Resource.Id.search_results_view_pager,
    Resource.Id.search_results_tabs,
    null,
    false,
    null,
    false,
    FragmentHostViewType = typeof(SearchResultsFragment))]
[Register(nameof(ListSearchResultFragment))]
public class ListSearchResultFragment : BaseFragment<ListSearchResultViewModel>
{
    #region Constructors

    public ListSearchResultFragment() : base(Resource.Layout.fragment_list_search_result)
    {
    }

    #endregion

    #region Protected methods

    protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
    {
        // For a search that is not of flats, this is the only tab, so one page meets AddPage's
        // threshold of 1: Items becomes this view model alone and the pager is not moved. For
        // flats the threshold is 2, so whichever tab arrives first just waits in the parent's
        // dictionary.
        base.DoOnViewCreated(view, savedInstanceState);
        (ParentFragment as SearchResultsFragment)?.AddPage(ViewModel);

        var recyclerView = view.FindViewById<CustomPageableRecyclerView>(Resource.Id.recyclerView);
        recyclerView.Adapter = new RecycleViewBindableAdapter((IMvxAndroidBindingContext)BindingContext);
        // The card of a complex, as on the developer's special offer.
        recyclerView.ItemTemplateSelector = new TemplateSelector()
            .AddElement<LifeComplexItemViewModel, LifeBlockItemViewHolder>(Resource.Layout.life_block_item_layout);
    }

    #endregion
}
