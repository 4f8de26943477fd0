using Android.Runtime;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.About;
using DorraVex.Droid.Views.Fragments.Abstractions;

namespace DorraVex.Droid.Views.Fragments.About
{
    /// <summary>
    /// About the app, opened from the side menu: the version, the testers' server switch, the
    /// change history and the buttons are bound in the layout.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true, fragmentHostViewType: typeof(SideMenuFragment))]
    [Register(nameof(AboutFragment))]
    public class AboutFragment : BaseFragmentTitled<AboutViewModel>
    {
        public AboutFragment() : base(Resource.Layout.fragment_about)
        {
        }
    }
}
