using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.Tabs;
using MvvmCross.Binding.BindingContext;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Droid.Views.Fragments.Abstractions
{
    /// <summary>
    /// Titled fragment whose pager shows one page per tab view model, under a tab strip. The pages
    /// are the view model's collection of its SelectedItem type (Items on the developer card,
    /// PageItems in the client archive); switching tabs runs its SelectionChangedCommand with the
    /// page's view model, which selects and loads that tab.
    /// </summary>
    public abstract class BaseTabsFragment<TViewModel> : BaseFragmentTitled<TViewModel>
        where TViewModel : BasePageModel
    {
        private ViewPager _viewPager;
        private IList<IMvxViewModel> _pages;

        protected BaseTabsFragment(int resourceId) : base(resourceId)
        {
        }

        /// <summary>
        /// Binding target for the view model's SelectionChangedCommand.
        /// </summary>
        public ICommand SelectionChangedCommand { get; set; }

        /// <summary>
        /// Manager of the page fragments; the activity's unless a subclass nests them in its own.
        /// </summary>
        protected virtual FragmentManager AdapterFragmentManager => Activity.SupportFragmentManager;

        /// <summary>
        /// Builds the fragment for the page at position; its view model is set by the adapter.
        /// </summary>
        protected abstract Fragment FragmentCreator(int position, IMvxViewModel vm);

        protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
        {
            base.DoOnViewCreated(view, savedInstanceState);

            _pages = GetPages();

            _viewPager = view.FindViewById<ViewPager>(Resource.Id.view_pager);
            _viewPager.Adapter = new TabsPagerAdapter(this, _pages);
            _viewPager.PageSelected += OnPageSelected;

            view.FindViewById<TabLayout>(Resource.Id.tab_layout).SetupWithViewPager(_viewPager);
        }

        protected override void DoBind()
        {
            base.DoBind();

            var set = this.CreateBindingSet<BaseTabsFragment<TViewModel>, TViewModel>();
            set.Bind(this).For(v => v.SelectionChangedCommand).To(nameof(SelectionChangedCommand));
            set.Apply();
        }

        protected override void DoOnDestroyView()
        {
            _viewPager.PageSelected -= OnPageSelected;

            base.DoOnDestroyView();
        }

        private void OnPageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            SelectionChangedCommand?.Execute(_pages[e.Position]);
        }

        /// <summary>
        /// The collection is found by the type of SelectedItem, because the view models name it
        /// differently and the archive also holds a list of clients.
        /// </summary>
        private IList<IMvxViewModel> GetPages()
        {
            var viewModelType = ViewModel.GetType();
            var pageType = viewModelType.GetProperty("SelectedItem")?.PropertyType;
            if (pageType == null)
            {
                return new List<IMvxViewModel>();
            }

            var pagesType = typeof(IEnumerable<>).MakeGenericType(pageType);
            var pagesProperty = viewModelType.GetProperties()
                .FirstOrDefault(property => pagesType.IsAssignableFrom(property.PropertyType));

            return (pagesProperty?.GetValue(ViewModel) as IEnumerable)?.OfType<IMvxViewModel>().ToList()
                   ?? new List<IMvxViewModel>();
        }

        /// <summary>
        /// Pages get their view model here, so they show the instance the tabs view model holds
        /// rather than a new one; the tab titles are the pages' titles.
        /// </summary>
        private class TabsPagerAdapter : FragmentStatePagerAdapter
        {
            private readonly BaseTabsFragment<TViewModel> _owner;
            private readonly IList<IMvxViewModel> _pages;

            public TabsPagerAdapter(BaseTabsFragment<TViewModel> owner, IList<IMvxViewModel> pages)
                : base(owner.AdapterFragmentManager, BehaviorResumeOnlyCurrentFragment)
            {
                _owner = owner;
                _pages = pages;
            }

            public override int Count => _pages.Count;

            public override Fragment GetItem(int position)
            {
                var viewModel = _pages[position];
                var fragment = _owner.FragmentCreator(position, viewModel);

                if (fragment is IMvxView view)
                {
                    view.ViewModel = viewModel;
                }

                return fragment;
            }

            public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
                => new Java.Lang.String((_pages[position] as BasePageModel)?.Title ?? string.Empty);
        }
    }
}
