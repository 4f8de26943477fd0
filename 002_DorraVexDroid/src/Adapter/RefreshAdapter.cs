/*
 * Starts a refreshing view model's load-more command when the adapter is asked for the last item.
 * This lets a list grow as it is scrolled to the end.
 */
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using DorraVex.Core.ViewModels.Abstractions;
using System.Linq;

namespace DorraVex.Droid.Adapter
{
    using MvvmCross.Binding.BindingContext;
    using MvvmCross.Binding.Extensions;
    using MvvmCross.Platforms.Android.Binding.BindingContext;

    public class RefreshAdapter : MvxRecyclerAdapter
    {
        private RefreshViewModel _vm;
        private const int LoadMoreOffset = 1;

        public RefreshAdapter(IMvxBindingContext bindingContext, RefreshViewModel vm) : base((IMvxAndroidBindingContext)bindingContext)
        {
            _vm = vm;
        }

        /// <summary>
        /// With 10 items, position 9 or later triggers loading. The view model is read without a
        /// null check, so the constructor must receive one.
        /// </summary>
        public override object GetItem(int viewPosition)
        {
            if (viewPosition >= ItemsSource.Count() - 1 &&
                _vm.CanLoadMore &&
                !_vm.LoadingMore)
            {
                // LoadingMore and CanExecute keep repeated reads from starting overlapping loads.
                if (_vm.MoreCommand?.CanExecute() ?? false)
                {
                    _vm.MoreCommand?.Execute();
                }
            }

            return base.GetItem(viewPosition);
        }
    }
}
