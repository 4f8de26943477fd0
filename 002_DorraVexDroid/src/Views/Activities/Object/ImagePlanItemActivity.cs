/*
 * Portrait activity that shows a SimplePhotoViewModel with the activity_image_plan_item layout and
 * relies on BaseActivityTitled for everything else.
 */
using Android.App;
using Android.Content.PM;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Droid.Views.Activities.Abstractions;

namespace DorraVex.Droid.Views.Activities.Object
{
    [Activity(
        ScreenOrientation = ScreenOrientation.Portrait,
        Theme = "@style/AppTheme")]
    public class ImagePlanItemActivity : BaseActivityTitled<SimplePhotoViewModel>
    {
        public ImagePlanItemActivity() : base(Resource.Layout.activity_image_plan_item)
        {
        }
    }
}
