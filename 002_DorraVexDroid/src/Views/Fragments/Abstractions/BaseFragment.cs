using Android.OS;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Droid.Views.Fragments.Abstractions
{
    /// <summary>
    /// Fragment counterpart of BaseActivity: inflates its layout through the binding context and
    /// then runs DoOnViewCreated, DoBind and DoSubscribe in that order.
    /// </summary>
    public abstract class BaseFragment<TViewModel> : MvxFragment<TViewModel>
        where TViewModel : BasePageModel
    {
        private readonly int resourceId;

        protected BaseFragment(int resourceId)
            => this.resourceId = resourceId;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflated through the binding context, so the layout's MvxBind attributes bind to the
            // view model.
            return this.BindingInflate(resourceId, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            DoOnViewCreated(view, savedInstanceState);
            // Bindings are made before events are hooked, as in BaseActivity.
            DoBind();
            DoSubscribe();
        }

        public sealed override void OnDestroyView()
        {
            // Handlers are unhooked before subclass teardown, so no view model event reaches a
            // view being destroyed.
            DoUnsubscribe();
            DoOnDestroyView();

            base.OnDestroyView();
        }

        protected virtual void DoOnViewCreated(View view, Bundle savedInstanceState) { }
        protected virtual void DoOnDestroyView() { }
        protected virtual void DoBind() { }
        protected virtual void DoSubscribe() => ViewModel.DoSubscribe();
        protected virtual void DoUnsubscribe() => ViewModel.DoUnsubscribe();
    }
}
