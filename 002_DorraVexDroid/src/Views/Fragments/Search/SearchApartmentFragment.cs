/*
 * Builds the flat-number search screen with two lists: chips for the chosen buildings, and the
 * flats found. Each list has its own bindable adapter over the same binding context. The flats use
 * the same view holder and item_search_flat rows as the flats tab of the search results, so a
 * change to that row shows in both places.
 */
using Android.OS;
using Android.Views;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.SearchApartments;
using DorraVex.Core.ViewModels.SearchApartments.Search;
using DorraVex.Core.ViewModels.SearchResults;
using DorraVex.Droid.Adapter;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Views.Controls;
using DorraVex.Droid.Views.Fragments.Abstractions;

namespace DorraVex.Droid.Views.Fragments.Search;

/// <summary>
/// Search of a flat by its number, opened from the side menu.
/// </summary>
[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true, fragmentHostViewType: typeof(SideMenuFragment))]
public class SearchApartmentFragment : BaseFragmentTitled<SearchApartmentViewModel>
{
    #region Constructors

    public SearchApartmentFragment() : base(Resource.Layout.fragment_search_apartment)
    {
    }

    #endregion

    #region Protected methods

    protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
    {
        // The base setup runs first, and BindingContext is read right after it.
        base.DoOnViewCreated(view, savedInstanceState);

        // The chosen buildings are removable chips, as on the search filters.
        var buildingsRecyclerView = view.FindViewById<CustomRecyclerView>(Resource.Id.buildings_recycler);
        // The chips reuse the removable row layout of the developers list on the near-complexes
        // filters.
        buildingsRecyclerView.Adapter = new RecycleViewBindableAdapter((IMvxAndroidBindingContext)BindingContext);
        buildingsRecyclerView.ItemTemplateSelector = new TemplateSelector()
            .AddElement<SearchFilterBuildingItemViewModel, SearchFilterRemovableItemViewHolder>(Resource.Layout.fragment_filter_selection_list_item_removable);

        // A plain MvxRecyclerView, not the pageable one of the search result tabs.
        var recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.recyclerView);
        recyclerView.Adapter = new RecycleViewBindableAdapter((IMvxAndroidBindingContext)BindingContext);
        recyclerView.ItemTemplateSelector = new TemplateSelector()
            .AddElement<FlatItemViewModel, SearchFlatItemViewHolder>(Resource.Layout.item_search_flat);
    }

    #endregion
}
