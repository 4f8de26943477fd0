/*
 * Shows DeveloperTradeInformationListViewModel using the same fragment_developer_info_booking
 * layout as DeveloperBookingFragment, so any change to that layout's bindings must suit both view
 * models.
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
    public class DeveloperTradeInformationFragment : BaseFragment<DeveloperTradeInformationListViewModel>
    {
        public DeveloperTradeInformationFragment() : base(Resource.Layout.fragment_developer_info_booking)
        {
        }
    }
}
