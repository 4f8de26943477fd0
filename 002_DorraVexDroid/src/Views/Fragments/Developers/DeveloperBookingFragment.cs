/*
 * Shows DeveloperBookingListViewModel in the fragment_developer_info_booking layout; the
 * constructor only hands that layout id to BaseFragment.
 */
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using Google.Android.Material.Button;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters.Attributes;
using DorraVex.Core.Converters;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.Developers.Information;
using DorraVex.Droid.Adapter;
using DorraVex.Droid.Views.Fragments.Abstractions;
using Xamarin.Essentials;

namespace DorraVex.Droid.Views.Fragments.Developers
{
    public class DeveloperBookingFragment : BaseFragment<DeveloperBookingListViewModel>
    {
        /// <summary>
        /// Uses the same layout as DeveloperTradeInformationFragment, so the two screens differ
        /// only in the view model bound to it.
        /// </summary>
        public DeveloperBookingFragment() : base(Resource.Layout.fragment_developer_info_booking)
        {
        }
    }
}
