using Android.App;
using Android.Content.PM;
using DorraVex.Core.ViewModels.Cabinet.MortgageRequest.Filling;
using DorraVex.Droid.Views.Activities.Abstractions;

namespace DorraVex.Droid.Views.Activities.Cabinet
{
    /// <summary>
    /// A portrait-only view of one document image, with a close action from its base.
    /// </summary>
    [Activity(
        ScreenOrientation = ScreenOrientation.Portrait,
        Theme = "@style/AppTheme")]
    public class PreviewDocumentActivity : BaseCloseActivity<PreviewDocumentViewModel>
    {
        public PreviewDocumentActivity() : base(Resource.Layout.activity_preview_document)
        {
        }
    }
}
