using Android.OS;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Droid.Views.Activities.Abstractions
{
    /// <summary>
    /// Titled activity for a form opened over the current screen: the toolbar shows a cross
    /// instead of the back arrow, and it runs CloseCommand the same way.
    /// </summary>
    public abstract class BaseCloseActivity<TViewModel> : BaseActivityTitled<TViewModel>
        where TViewModel : BasePageModel
    {
        protected BaseCloseActivity(int resourceId) : base(resourceId)
        {
        }

        protected override void DoOnCreate(Bundle bundle)
        {
            base.DoOnCreate(bundle);

            SupportActionBar?.SetHomeAsUpIndicator(Resource.Drawable.ic_close);
        }
    }
}
