using Android.App;
using Android.Content.PM;
using Android.OS;
using DorraVex.Core.ViewModels.QuickTour;
using DorraVex.Droid.Views.Activities.Abstractions;

namespace DorraVex.Droid.Views.Activities.OnBoarding
{
    /// <summary>
    /// The first-launch tour: its pages (QuickTourFragments) are placed in the pager vp_quick_tour,
    /// which follows CurrentPage; the next and skip buttons are bound in the layout. NoHistory drops
    /// it from the back stack once the sign-in opens, as with the stories.
    /// </summary>
    [Activity(
        Theme = "@style/AppTheme",
        NoHistory = true,
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class QuickTourActivity : BaseActivity<QuickTourViewModel>
    {
        public QuickTourActivity() : base(Resource.Layout.activity_quick_tour)
        {
        }

        protected override void DoOnCreate(Bundle bundle)
        {
            base.DoOnCreate(bundle);

            // The pages are shown once; a recreated activity gets them back from the pager's saved
            // state.
            if (bundle == null)
            {
                ViewModel.ShowInitialViewModelsCommand.Execute();
            }
        }
    }
}
