/*
 * Shows storage search results for MainViewModel in the Home, mortgage or side-menu content frame.
 * The class adds nothing beyond passing fragment_search_storages to BaseFragmentTitled. Unlike the
 * parking screens, it sets up no recycler adapter or template selector here.
 */
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.SearchResults.Storage;
using DorraVex.Droid.Adapter;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Views.Fragments.Abstractions;

namespace DorraVex.Droid.Views.Fragments.Search.Storages;

[MvxFragmentPresentation(
    typeof(MainViewModel),
    Resource.Id.content_frame,
    true,
    fragmentHostViewType: typeof(HomeFragment))]
[MvxFragmentPresentation(typeof(MainViewModel),
    Resource.Id.mortgage_content_frame,
    true,
    fragmentHostViewType: typeof(MortgageSection.MortgageMainFragment))]
[MvxFragmentPresentation(typeof(MainViewModel),
    Resource.Id.content_frame,
    true,
    fragmentHostViewType: typeof(SideMenuFragment))]
public class StoragesFragment : BaseFragmentTitled<StoragesViewModel>
{
    public StoragesFragment() : base(Resource.Layout.fragment_search_storages)
    {
    }
}
