/*
 * Lists garage place groups for MainViewModel in one of three content frames, depending on whether
 * Home, the side menu or the mortgage section hosts it. DoOnViewCreated builds the recycler view
 * with a single item template. DoBind links the view model's Loading flag to the Loaded setter,
 * which restores the list position once loading ends.
 */
using Android.OS;
using Android.Views;
using AndroidX.CardView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.SearchResults.Search.Parkings;
using DorraVex.Droid.Adapter;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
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
public class GarageFragment : BaseFragmentTitled<GarageViewModel>
{
    #region Fields

    private MvxRecyclerView _recyclerView;

    #endregion

    #region Constructors

    public GarageFragment() : base(Resource.Layout.fragment_search_garages)
    {
    }

    #endregion

    #region Public methods

    /// <summary>
    /// This is a write-only binding target. When Loading turns false, the list scrolls to
    /// ViewModel.Index; for example, Index 7 brings item 7 into view. A true value does nothing. It
    /// relies on _recyclerView having been set in DoOnViewCreated.
    /// </summary>
    public bool Loaded
    {
        set
        {
            if (!value)
            {
                _recyclerView.ScrollToPosition(ViewModel.Index);
            }
        }
    }

    #endregion

    #region Protected methods

    protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
    {
        base.DoOnViewCreated(view, savedInstanceState);

        _recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.recyclerView);
        _recyclerView.Adapter = new RecycleViewBindableAdapter((IMvxAndroidBindingContext)BindingContext);
        // Only CarPlaceGroupItemViewModel items are mapped, to item_garages through
        // CarplacesGroupsViewHolder.
        _recyclerView.ItemTemplateSelector = new TemplateSelector()
            .AddElement<CarPlaceGroupItemViewModel, CarplacesGroupsViewHolder>(Resource.Layout.item_garages);

        var frameLayout = view.FindViewById<CardView>(Resource.Id.cardView_viewpager);
        // The card is made Invisible rather than Gone, so it keeps its layout space while hidden.
        frameLayout.Visibility = ViewStates.Invisible;
    }

    protected override void DoBind()
    {
        base.DoBind();

        var set = this.CreateBindingSet<GarageFragment, GarageViewModel>();
        set.Bind(this)
            .For(nameof(Loaded))
            .To(vm => vm.Loading);
        set.Apply();
    }

    #endregion
}
