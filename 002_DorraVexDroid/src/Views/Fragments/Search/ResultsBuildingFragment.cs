/*
 * Shows a titled ResultsBuildingViewModel screen as a list, and registers it under five host
 * frames of MainViewModel, one per host fragment type. Once the view exists, the list gets an
 * adapter built on the fragment's binding context. Its template selector picks a row's layout and
 * view holder from the row view model's type.
 */
using Android.OS;
using Android.Views;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.SearchResults;
using DorraVex.Core.ViewModels.SearchResults.Search;
using DorraVex.Droid.Adapter;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Views.Activities.Cabinet;
using DorraVex.Droid.Views.Fragments.Abstractions;
using DorraVex.Droid.Views.Fragments.Interaction;
using DorraVex.Droid.Views.Fragments.MortgageSection;

namespace DorraVex.Droid.Views.Fragments.Search;

/// <summary>
/// The buildings of one complex, each expanding into its sections. Opened from the search
/// results and from the personal commission, so it is registered for every host frame, as the
/// object page is.
/// </summary>
[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_home_frame, true, fragmentHostViewType: typeof(HomeFragment))]
[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_cabinet_frame, true, fragmentHostViewType: typeof(CabinetFragment))]
[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_basket_frame, true, fragmentHostViewType: typeof(BasketFragment))]
[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_mortgage_frame, true, fragmentHostViewType: typeof(MortgageMainFragment))]
[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_global_frame, true, fragmentHostViewType: typeof(SideMenuFragment))]
public class ResultsBuildingFragment : BaseFragmentTitled<ResultsBuildingViewModel>
{
    #region Constructors

    /// <summary>
    /// The layout passed to the base class must contain the recyclerView id, because
    /// DoOnViewCreated looks it up without a null check.
    /// </summary>
    public ResultsBuildingFragment() : base(Resource.Layout.fragment_results_building)
    {
    }

    #endregion

    #region Protected methods

    protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
    {
        base.DoOnViewCreated(view, savedInstanceState);

        // If the layout lacks this id, FindViewById returns null and the next line throws a
        // NullReferenceException.
        var recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.recyclerView);
        // The adapter takes the Android binding context, so the fragment's BindingContext is cast
        // to it; a context of any other kind throws InvalidCastException here.
        recyclerView.Adapter = new RecycleViewBindableAdapter((IMvxAndroidBindingContext)BindingContext);
        // Building rows and the section rows inserted under an expanded building.
        recyclerView.ItemTemplateSelector = new TemplateSelector()
            .AddElement<LifeBlockItemViewModel, FlatBlockViewHolder>(Resource.Layout.item_flat_block)
            .AddElement<FlatBlockViewModel, FlatBlockTypeViewHolder>(Resource.Layout.item_flat_block_type);
    }

    #endregion
}
