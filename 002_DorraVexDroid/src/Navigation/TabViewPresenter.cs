/*
 * Routes MvvmCross navigation requests into a bottom-tab ViewPager and into fragments nested
 * inside the tab fragments. GetPresentationAttribute chooses one of a view's several presentation
 * attributes by looking at the current tab, the visible host fragments and the current activity.
 * ShowViewPagerFragment then either puts the page into a fixed tab slot or appends it to a pager.
 * _currentTab is shared state: TabChanged updates it on page selection, a few views reset it to
 * HomeFragment, and CurrentFragment and the attribute choice both read it. CloseFragment and
 * GetFragmentByViewType search the nested fragment managers before falling back to the activity.
 */
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using MvvmCross.Exceptions;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Views.ViewPager;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.Cabinet;
using DorraVex.Core.ViewModels.Login;
using DorraVex.Core.ViewModels.MortgageSection;
using DorraVex.Core.ViewModels.SearchBuildings;
using DorraVex.Droid.Views.Fragments;
using DorraVex.Droid.Views.Fragments.MortgageCalculator;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace DorraVex.Droid.Navigation
{
    public class TabViewPresenter : MvxAndroidViewPresenter
    {
        /// <summary>
        /// Fragment type of the selected tab; it starts as HomeFragment so lookups work before any
        /// page-selection event.
        /// </summary>
        private Type _currentTab = typeof(HomeFragment);

        /// <summary>
        /// Finds the tab fragment by using the tab type's Java name as its tag, then returns that
        /// fragment's last child. If the tab fragment is not found, the null dereference is caught,
        /// reported to AppCenter Crashes with both stack traces, and null is returned.
        /// </summary>
        public Fragment CurrentFragment()
        {
            if (CurrentActivity != null)
            {
                try
                {
                    return CurrentActivity.SupportFragmentManager.FindFragmentByTag(_currentTab.FragmentJavaName())
                        .ChildFragmentManager.Fragments.LastOrDefault();
                }
                catch (Exception e)
                {
                    var properties = new Dictionary<string, string>
                    {
                        {"StackTrace", e.StackTrace},
                        {"Source", e.Source },
                        {"CallStackTrace", Environment.StackTrace }
                    };
                    Microsoft.AppCenter.Crashes.Crashes.TrackError(e, properties);

                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Fixed slot index for each view model shown as a bottom tab; the five entries also size
        /// the placeholder list built when no adapter exists yet.
        /// </summary>
        private static readonly IReadOnlyDictionary<Type, int> BottomTabsDictionary = new Dictionary<Type, int>
        {
            { typeof(SearchBuildingsViewModel), 0 },
            { typeof(BasketViewModel), 1 },
            { typeof(MortgageMainViewModel), 2 },
            { typeof(CabinetMainViewModel), 3 },
            { typeof(SideMenuViewModel), 4 },
        };

        public TabViewPresenter(IEnumerable<Assembly> androidViewAssemblies) : base(androidViewAssemblies)
        {
        }

        /// <summary>
        /// Places a page into a ViewPager hosted by a fragment or by an activity, returning false
        /// when the host is missing or a host activity must be shown first.
        /// </summary>
        protected override async Task<bool> ShowViewPagerFragment(
            Type view,
            MvxViewPagerFragmentPresentationAttribute attribute,
            MvxViewModelRequest request)
        {
            // An attribute that names no host is treated as hosted by whatever activity is
            // current.
            if (attribute.FragmentHostViewType == null && attribute.ActivityHostViewModelType == null)
            {
                attribute.ActivityHostViewModelType = GetCurrentActivityViewModelType();
            }

            ViewPager viewPager = null;
            FragmentManager fragmentManager = null;

            // In the fragment-host branch, the pager is looked up in the host fragment's view, and
            // that fragment's child manager will own the pages.
            if (attribute.FragmentHostViewType != null)
            {
                var currentFragment = GetFragmentByViewType(attribute.FragmentHostViewType);
                if (currentFragment == null)
                {
                    return false;
                }

                // Throws when the host fragment exists but its view has not been created yet.
                if (currentFragment.View == null)
                {
                    throw new MvxException("Fragment.View is null. Please consider calling Navigate later in your code",
                        attribute.FragmentHostViewType.Name);
                }

                viewPager = currentFragment.View.FindViewById<ViewPager>(attribute.ViewPagerResourceId);
                fragmentManager = currentFragment.ChildFragmentManager;
            }

            // If both hosts are set, this branch runs second, and its pager and manager replace
            // those found in the fragment branch.
            if (attribute.ActivityHostViewModelType != null)
            {
                // The current activity's view model type is read only after a one-second wait, so
                // whichever activity is current at that point is the one compared.
                await Task.Delay(1000);

                var currentActivityHostViewModelType = GetCurrentActivityViewModelType();
                if (attribute.ActivityHostViewModelType != currentActivityHostViewModelType)
                {
                    // When another activity is current, the request is parked in PendingRequest
                    // and the host activity is shown instead.
                    PendingRequest = request;
                    ShowHostActivity(attribute);
                    return false;
                }

                viewPager = CurrentActivity.FindViewById<ViewPager>(attribute.ViewPagerResourceId);
                // Subscribes TabChanged so that page selections in this pager keep _currentTab up
                // to date.
                viewPager.PageSelected += TabChanged;
                fragmentManager = CurrentFragmentManager;
            }

            if (viewPager == null)
            {
                throw new MvxException("ViewPager not found");
            }

            // The attribute's Tag takes precedence over the view type's Java name.
            var newFragmentName = attribute.Tag ?? attribute.ViewType.FragmentJavaName();
            var info = new MvxViewPagerFragmentInfo(attribute.Title, newFragmentName, attribute.ViewType, request);

            // Bottom-tab view models replace their fixed slot instead of appending; for example,
            // CabinetMainViewModel always lands at index 3.
            if (BottomTabsDictionary.TryGetValue(request.ViewModelType, out var tabPosition))
            {
                var adapter = viewPager.Adapter as MvxCachingFragmentStatePagerAdapter;
                if (adapter != null)
                {
                    adapter.FragmentsInfo[tabPosition] = info;
                    adapter.NotifyDataSetChanged();
                }
                else
                {
                    // With no adapter yet, builds five placeholder entries (empty title and tag,
                    // plain Fragment, MvxNullViewModel request) so the slot index can be assigned.
                    // For example, showing MortgageMainViewModel first fills index 2 and leaves 0,
                    // 1, 3 and 4 as placeholders. All five entries are one shared instance;
                    // assigning a slot only replaces that reference.
                    var collection = Enumerable
                        .Repeat(
                            new MvxViewPagerFragmentInfo(
                                string.Empty,
                                string.Empty,
                                typeof(Fragment),
                                new MvxViewModelRequest(typeof(MvxNullViewModel))),
                            BottomTabsDictionary.Count)
                        .ToList();
                    collection[tabPosition] = info;

                    viewPager.Adapter = new MvxCachingFragmentStatePagerAdapter(CurrentActivity, fragmentManager, collection);
                }

                return true;
            }

            // Pages that are not tabs are appended to an existing caching adapter; otherwise a new
            // adapter is created with this page alone.
            if (viewPager.Adapter is MvxCachingFragmentStatePagerAdapter cachingAdapter)
            {
                cachingAdapter.FragmentsInfo.Add(info);
                cachingAdapter.NotifyDataSetChanged();
                return true;
            }

            viewPager.Adapter = new MvxCachingFragmentStatePagerAdapter(
                CurrentActivity,
                fragmentManager,
                new List<MvxViewPagerFragmentInfo> { info }
            );

            return true;
        }

        /// <summary>
        /// Requires the pager's adapter to be the caching type; selecting a placeholder slot sets
        /// _currentTab to typeof(Fragment).
        /// </summary>
        private void TabChanged(object sender, ViewPager.PageSelectedEventArgs e) => _currentTab = (((sender as ViewPager).Adapter as MvxCachingFragmentStatePagerAdapter)!)
            .FragmentsInfo[e.Position].FragmentType;

        /// <summary>
        /// An override attribute wins. For views with several attributes, the order is: the one
        /// hosted by the current tab fragment, then the first visible host fragment that contains
        /// the content container, then one hosted by the current activity whose tab layout, pager
        /// or content id exists. The first declared attribute is the last resort.
        /// </summary>
        public override MvxBasePresentationAttribute GetPresentationAttribute(MvxViewModelRequest request)
        {
            var viewType = ViewsContainer.GetViewType(request.ViewModelType);
            var attribute = GetOverridePresentationAttribute(request, viewType);
            if (attribute != null)
            {
                return attribute;
            }

            var attributes = viewType.GetCustomAttributes<MvxBasePresentationAttribute>(true).ToList();
            if (attributes != null && attributes.Count > 0)
            {
                MvxBasePresentationAttribute customAttribute = null;

                if (attributes.Count > 1)
                {
                    var fragmentPresentationAttributes = attributes.OfType<MvxFragmentPresentationAttribute>();

                    // Mortgage calculator fragments shown while the login activity is current use
                    // the attribute hosted by LoginViewModel's activity.
                    if ((viewType == typeof(MortgageCalculatorFragment) || viewType == typeof(MortgageCalculatorResultFragment)) && GetCurrentActivityViewModelType() == typeof(LoginViewModel))
                    {
                        var loginAttr =   fragmentPresentationAttributes.FirstOrDefault(attr => attr.ActivityHostViewModelType == typeof(LoginViewModel));
                        loginAttr.ViewType = viewType;
                        return loginAttr;
                    }

                    var attr = fragmentPresentationAttributes.FirstOrDefault(a => a.FragmentHostViewType == _currentTab);

                    if (attr != null)
                    {
                        customAttribute = attr;
                    }
                    else
                    {
                        var fragmentPresentationAttr = fragmentPresentationAttributes.Where(att =>
                            att.FragmentHostViewType != null);
                        foreach (var fragmentAttr in fragmentPresentationAttr)
                        {
                            var fragment = GetFragmentByViewType(fragmentAttr.FragmentHostViewType);
                            if (fragment != null)
                            {
                                if (fragment.IsVisible)
                                {
                                    // View-pager attributes are accepted without the content-id
                                    // check, because ShowViewPagerFragment resolves them through
                                    // ViewPagerResourceId.
                                    if (fragment.View.FindViewById(fragmentAttr.FragmentContentId) != null ||
                                        fragmentAttr is MvxViewPagerFragmentPresentationAttribute)
                                    {
                                        customAttribute = fragmentAttr;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    if (customAttribute == null)
                    {
                        var currentActivityHostViewModelType = GetCurrentActivityViewModelType();
                        var activityHostAttr = fragmentPresentationAttributes.Where(att =>
                            att.ActivityHostViewModelType != null &&
                            att.ActivityHostViewModelType == currentActivityHostViewModelType);
                        foreach (var fragmentAttr in activityHostAttr)
                        {
                            switch (fragmentAttr)
                            {
                                case MvxTabLayoutPresentationAttribute tabLayoutPresentationAttribute when CurrentActivity.FindViewById(tabLayoutPresentationAttribute.TabLayoutResourceId) != null:
                                    customAttribute = fragmentAttr;
                                    break;
                                // The stacked labels mean that any attribute, including a
                                // tab-layout or view-pager one whose own layout is absent, is
                                // still accepted when its FragmentContentId exists in the
                                // activity.
                                case MvxViewPagerFragmentPresentationAttribute viewPagerFragmentPresentationAttribute when CurrentActivity.FindViewById(viewPagerFragmentPresentationAttribute.ViewPagerResourceId) != null:
                                case var _ when CurrentActivity.FindViewById(fragmentAttr.FragmentContentId) != null:
                                    customAttribute = fragmentAttr;
                                    break;
                            }

                            if (customAttribute != null)
                            {
                                break;
                            }
                        }
                    }
                }

                if (customAttribute == null)
                {
                    // Falling back to the first attribute for HomeFragment also makes it the
                    // current tab.
                    if (viewType == typeof(HomeFragment))
                    {
                        _currentTab = viewType;
                    }

                    customAttribute = attributes.FirstOrDefault();
                }

                // ViewType is set on the chosen attribute before returning it, as in the login
                // branch above.
                customAttribute.ViewType = viewType;

                return customAttribute;
            }
            else
            {
                // Showing the login or onboarding activity resets the current tab to Home before a
                // default attribute is created.
                if (viewType == typeof(Views.Activities.Login.LoginByPhoneActivity) || typeof(Views.Activities.OnBoarding.OnBoardingActivity) == viewType)
                {
                    _currentTab = typeof(HomeFragment);
                }

                return CreatePresentationAttribute(request.ViewModelType, viewType);
            }
        }

        /// <summary>
        /// Tries the host fragment's child manager first, then the current manager; if neither
        /// closes the fragment, the whole activity is finished, so the result is always true.
        /// </summary>
        protected override Task<bool> CloseFragment(IMvxViewModel viewModel, MvxFragmentPresentationAttribute attribute)
        {
            if (attribute.FragmentHostViewType != null)
            {
                var currentFragment = GetFragmentByViewType(attribute.FragmentHostViewType);
                if (currentFragment != null)
                {
                    if (TryPerformCloseFragmentTransaction(currentFragment.ChildFragmentManager, attribute))
                    {
                        return Task.FromResult(true);
                    }
                }
            }

            if (TryPerformCloseFragmentTransaction(CurrentFragmentManager, attribute))
            {
                return Task.FromResult(true);
            }

            CurrentActivity.Finish();
            return Task.FromResult(true);
        }

        /// <summary>
        /// Returns null for a null type or when there is no current manager. Otherwise it searches
        /// by Java-name tag in the activity's support manager, then in the manager of the current
        /// tab's top child, then through FindFragmentInChildren.
        /// </summary>
        protected override Fragment GetFragmentByViewType(Type type)
        {
            if (type == null)
            {
                return null;
            }

            if (CurrentFragmentManager == null)
            {
                return null;
            }

            var fragmentId = type.FragmentJavaName();

            var fragmentById = ((FragmentActivity)CurrentActivity).SupportFragmentManager.FindFragmentByTag(fragmentId);
            if (fragmentById != null)
            {
                return fragmentById;
            }

            var fragment = CurrentFragment()?.FragmentManager.FindFragmentByTag(fragmentId);
            if (fragment != null)
            {
                return fragment;
            }

            return FindFragmentInChildren(fragmentId, CurrentFragmentManager);
        }
    }
}
