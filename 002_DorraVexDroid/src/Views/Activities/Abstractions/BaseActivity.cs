/*
 * Base class for MvvmCross Android activities bound to a BasePageModel view model, turning
 * lifecycle callbacks into ordered hook methods. On create, it initializes Xamarin.Essentials,
 * inflates the layout when given a positive resource id, then runs DoOnCreate, DoBind and
 * DoSubscribe. On destroy, DoUnsubscribe and DoOnDestroy run before the base teardown. Permission
 * results go to Xamarin.Essentials before the base handler.
 */
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using MvvmCross.Platforms.Android.Views;
using DorraVex.Core.ViewModels.Abstractions;
using System;
using System.Windows.Input;
using Xamarin.Essentials;

namespace DorraVex.Droid.Views.Activities.Abstractions
{
    public abstract class BaseActivity<TViewModel> : MvxActivity<TViewModel>
        where TViewModel : BasePageModel
    {
        private readonly int resourceId;

        protected BaseActivity(int resourceId)
            => this.resourceId = resourceId;

        /// <summary>
        /// Sealed so subclasses change teardown only through DoUnsubscribe and DoOnDestroy, which
        /// always run before base.OnDestroy.
        /// </summary>
        protected sealed override void OnDestroy()
        {
            DoUnsubscribe();
            DoOnDestroy();

            base.OnDestroy();
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            Xamarin.Essentials.Platform.Init(this, bundle);

            // An id of zero or less skips SetContentView, leaving the subclass to set content in
            // DoOnCreate.
            if (resourceId > 0)
            {
                SetContentView(resourceId);
            }

            DoOnCreate(bundle);
            DoBind();
            DoSubscribe();
        }

        protected sealed override void OnViewModelSet()
        {
            base.OnViewModelSet();

            DoOnViewModelSet();
        }

        protected void ExecuteCommand(Func<TViewModel, ICommand> commandGetter, object parameter = null)
        {
            var viewModel = ViewModel;
            // Without a view model the getter is never invoked and a null command is passed, so
            // nothing executes.
            ExecuteCommand(viewModel != null ? commandGetter(viewModel) : null, parameter);
        }

        protected void ExecuteCommand(ICommand command, object parameter = null)
        {
            command?.Execute(parameter);
        }

        protected virtual void DoOnViewModelSet() { }
        protected virtual void DoOnCreate(Bundle bundle) { }
        protected virtual void DoOnDestroy() { }
        protected virtual void DoBind() { }
        /// <summary>
        /// The default forwards to the view model, so ViewModel must be set by the time OnCreate
        /// reaches this step.
        /// </summary>
        protected virtual void DoSubscribe() => ViewModel.DoSubscribe();
        protected virtual void DoUnsubscribe() => ViewModel.DoUnsubscribe();

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
