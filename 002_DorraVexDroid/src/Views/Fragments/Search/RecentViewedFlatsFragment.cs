/*
 * Lists the flats viewed lately inside the cabinet frame, its only host. After the base view
 * setup, the recycler gets a bindable adapter over the fragment's binding context and draws each
 * ComplexItemViewModel with RecentViewedComplexPlaningItemViewHolder in item_recent_viewed_flat.
 */
using Android.OS;
using Android.Views;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.SearchResults;
using DorraVex.Core.ViewModels.SearchResults.Complex;
using DorraVex.Droid.Adapter;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Views.Fragments.Abstractions;
using DorraVex.Droid.Views.Fragments.Interaction;

namespace DorraVex.Droid.Views.Fragments.Search;

/// <summary>
/// The flats viewed lately, opened from the cabinet.
/// </summary>
[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_cabinet_frame, true, fragmentHostViewType: typeof(CabinetFragment))]
public class RecentViewedFlatsFragment : BaseFragmentTitled<RecentViewedFlatsViewModel>
{
    #region Constructors

    public RecentViewedFlatsFragment() : base(Resource.Layout.fragment_recent_viewed_flats)
    {
    }

    #endregion

    #region Protected methods

    protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
    {
        base.DoOnViewCreated(view, savedInstanceState);

        // A plain MvxRecyclerView, unlike the pageable recyclers of the search result tabs.
        var recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.recyclerView);
        // The cast throws if BindingContext is not an Android binding context.
        recyclerView.Adapter = new RecycleViewBindableAdapter((IMvxAndroidBindingContext)BindingContext);
        recyclerView.ItemTemplateSelector = new TemplateSelector()
            .AddElement<ComplexItemViewModel, RecentViewedComplexPlaningItemViewHolder>(Resource.Layout.item_recent_viewed_flat);
    }

    #endregion
}
