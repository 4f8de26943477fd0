using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using DorraVex.Core.ViewModels.Abstractions;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace DorraVex.Droid.Views.Activities.Abstractions
{
    /// <summary>
    /// Activity whose toolbar is the action bar and shows the view model's Title; the back arrow
    /// runs CloseCommand.
    /// </summary>
    public abstract class BaseActivityTitled<TViewModel> : BaseActivity<TViewModel>
        where TViewModel : BasePageModel
    {
        protected BaseActivityTitled(int resourceId) : base(resourceId)
        {
        }

        /// <summary>
        /// The layout's toolbar (id toolbar); null when the layout has none.
        /// </summary>
        protected Toolbar Toolbar { get; private set; }

        protected override void DoOnCreate(Bundle bundle)
        {
            base.DoOnCreate(bundle);

            Toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            if (Toolbar != null)
            {
                SetSupportActionBar(Toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            }
        }

        protected override void DoBind()
        {
            base.DoBind();

            var set = this.CreateBindingSet<BaseActivityTitled<TViewModel>, TViewModel>();
            set.Bind(this).For(v => v.Title).To(vm => vm.Title);
            set.Apply();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                ExecuteCommand(vm => vm.CloseCommand);
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
