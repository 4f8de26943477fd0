using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.DroidX.RecyclerView;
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

namespace DorraVex.Droid.Views.Fragments.SearchApartments
{
    /// <summary>
    /// The flat search by number, opened from the side menu. The complex and buildings pickers, the
    /// number and the find button are bound in the layout; the chosen buildings are removable chips
    /// (SearchFilterRemovableItemViewHolder) and the flats found are SearchFlatItemViewHolder's
    /// cards, whose tap opens the flat.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true, fragmentHostViewType: typeof(SideMenuFragment))]
    [Register(nameof(SearchApartmentFragment))]
    public class SearchApartmentFragment : BaseFragmentTitled<SearchApartmentViewModel>
    {
        private MvxRecyclerView _buildingsRecyclerView;
        private CustomPageableRecyclerView _flatsRecyclerView;

        public SearchApartmentFragment() : base(Resource.Layout.fragment_search_apartment)
        {
        }

        protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
        {
            base.DoOnViewCreated(view, savedInstanceState);

            _buildingsRecyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.search_apartment_buildings_recycler_view);
            _buildingsRecyclerView.Adapter = new RecycleViewBindableAdapter(BindingContext);
            _buildingsRecyclerView.ItemTemplateSelector = new TemplateSelector()
                .AddElement<SearchFilterBuildingItemViewModel, SearchFilterRemovableItemViewHolder>(Resource.Layout.searchfilterremovableitem);

            _flatsRecyclerView = view.FindViewById<CustomPageableRecyclerView>(Resource.Id.search_apartment_flats_recycler_view);
            _flatsRecyclerView.Adapter = new RecycleViewBindableAdapter(BindingContext);
            _flatsRecyclerView.ItemTemplateSelector = new TemplateSelector()
                .AddElement<FlatItemViewModel, SearchFlatItemViewHolder>(Resource.Layout.item_search_flat);
        }
    }
}
