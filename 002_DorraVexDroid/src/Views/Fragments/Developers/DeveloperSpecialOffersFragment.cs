/*
 * Shows DeveloperSpecialOffersViewModel in the fragment_developer_special_offers layout. Unlike
 * the interaction section's SpecialOffersFragment, it has no presentation attribute, no banner
 * pager and no auto-swipe timer.
 */
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters.Attributes;
using DorraVex.Core.ViewModels.Developers;
using DorraVex.Droid.Views.Fragments.Abstractions;

namespace DorraVex.Droid.Views.Fragments.Developers
{
    public class DeveloperSpecialOffersFragment : BaseFragment<DeveloperSpecialOffersViewModel>
    {
        public DeveloperSpecialOffersFragment() : base(Resource.Layout.fragment_developer_special_offers)
        {
        }
    }
}
