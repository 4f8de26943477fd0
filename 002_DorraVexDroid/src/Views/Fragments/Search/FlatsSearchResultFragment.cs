/*
 * Fills the flats tab of the search results. Once its view exists, it hands its view model to the
 * parent SearchResultsFragment through AddPage. It then binds the pageable recycler so each
 * FlatItemViewModel shows as SearchFlatItemViewHolder in item_search_flat. Register gives the Java
 * class the C# class name.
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
/// The flats tab of SearchResultsFragment, shown for flat searches only.
/// </summary>
[MvxTabLayoutPresentation(
    "КВАРТИРЫ",
    Resource.Id.search_results_view_pager,
    Resource.Id.search_results_tabs,
    null,
    false,
    null,
    false,
    FragmentHostViewType = typeof(SearchResultsFragment))]
[Register(nameof(FlatsSearchResultFragment))]
public class FlatsSearchResultFragment : BaseFragment<FlatsSearchResultViewModel>
{
    #region Constructors

    public FlatsSearchResultFragment() : base(Resource.Layout.fragment_flats_search_result)
    {
    }

    #endregion

    #region Protected methods

    protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
    {
        // AddPage keys pages by Type, so a recreated view replaces this tab's entry instead of
        // adding a second one. For a flat search, the parent sets Items only after both tabs have
        // called it. The ?. skips the call when the parent is some other fragment or there is
        // none.
        base.DoOnViewCreated(view, savedInstanceState);
        (ParentFragment as SearchResultsFragment)?.AddPage(ViewModel);

        var recyclerView = view.FindViewById<CustomPageableRecyclerView>(Resource.Id.recyclerView);
        recyclerView.Adapter = new RecycleViewBindableAdapter((IMvxAndroidBindingContext)BindingContext);
        recyclerView.ItemTemplateSelector = new TemplateSelector()
            .AddElement<FlatItemViewModel, SearchFlatItemViewHolder>(Resource.Layout.item_search_flat);
    }

    #endregion
}
