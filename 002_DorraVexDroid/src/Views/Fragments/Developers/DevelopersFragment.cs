/*
 * Shows DevelopersViewModel, with a title, in the fragment_developers layout; the class holds
 * nothing but its presentation setup and constructor.
 */
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.DrawerLayout.Widget;
using Bumptech.Glide;
using Google.Android.Material.Button;
using MvvmCross;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters.Attributes;
using DorraVex.Core.Converters;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.Developers;
using DorraVex.Core.ViewModels.Developers.Information;
using DorraVex.Droid.Adapter;
using DorraVex.Droid.Views.Fragments.Abstractions;
using Xamarin.Essentials;
using String = System.String;

namespace DorraVex.Droid.Views.Fragments.Developers
{
    /// <summary>
    /// Unlike the developer screens that are hosted inside other fragments, this names only the
    /// content_frame under MainViewModel, with no host fragment type and no back-stack flag set.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame)]
    [Register("DevelopersFragment")]
    public class DevelopersFragment : BaseFragmentTitled<DevelopersViewModel>
    {
        public DevelopersFragment() : base(Resource.Layout.fragment_developers)
        {
        }
    }
}
