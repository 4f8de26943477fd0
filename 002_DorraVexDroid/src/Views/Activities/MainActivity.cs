using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.BottomNavigation;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Plugin.Messenger;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.Messages;
using DorraVex.Droid.Navigation;
using DorraVex.Droid.Utils;
using DorraVex.Droid.Views.Activities.Abstractions;
using DorraVex.Droid.Views.Fragments.Abstractions;

namespace DorraVex.Droid.Views.Activities
{
    /// <summary>
    /// The host of every screen presented for MainViewModel (the splash opens it): the five bottom tabs
    /// are pages of its pager, and the screens opened inside a tab go into that tab's fragment.
    /// It stays in portrait; OrientationEventListener lets a screen such as the document viewer
    /// follow the device while it is shown.
    /// </summary>
    [Activity(
        Name = "com.meldevo.agentpn.MainActivity",
        Label = "@string/app_name",
        Theme = "@style/AppTheme",
        ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize,
        WindowSoftInputMode = SoftInput.AdjustPan)]
    public class MainActivity : BaseActivity<MainViewModel>
    {
        private ViewPager _viewPager;
        private BottomNavigationView _bottomNavigationView;
        private MvxSubscriptionToken _tabNavigationToken;

        public MainActivity() : base(Resource.Layout.activity_main)
        {
        }

        /// <summary>
        /// Turns the activity with the device while enabled; ResetOrientation disables it and
        /// locks the given orientation again.
        /// </summary>
        public ManualOrientationEventListener OrientationEventListener { get; private set; }

        protected override void DoOnCreate(Bundle bundle)
        {
            base.DoOnCreate(bundle);

            OrientationEventListener = new ManualOrientationEventListener(this);

            _viewPager = FindViewById<ViewPager>(Resource.Id.viewpager);
            _bottomNavigationView = FindViewById<BottomNavigationView>(Resource.Id.bottom_navigation);
            _bottomNavigationView.NavigationItemSelected += OnNavigationItemSelected;

            // The tabs are shown once; a recreated activity gets its pages back from the pager's
            // saved state.
            if (bundle == null)
            {
                ViewModel.ShowInitialViewModelsCommand.Execute();
            }
        }

        protected override void DoBind()
        {
            base.DoBind();

            // The binding passes the menu item's id name (tab_search, tab_basket ...) to the
            // command, which shows that tab's view model.
            var set = this.CreateBindingSet<MainActivity, MainViewModel>();
            set.Bind(_bottomNavigationView).For("BottomNavigationItemSelectedCommand").To(vm => vm.BottomNavigationItemSelectedCommand);
            set.Apply();
        }

        protected override void DoSubscribe()
        {
            base.DoSubscribe();

            _tabNavigationToken = Mvx.IoCProvider.Resolve<IMvxMessenger>().SubscribeOnMainThread<TabNavigationMessage>(OnTabNavigation);
        }

        protected override void DoUnsubscribe()
        {
            _tabNavigationToken?.Dispose();
            _tabNavigationToken = null;

            base.DoUnsubscribe();
        }

        protected override void DoOnDestroy()
        {
            _bottomNavigationView.NavigationItemSelected -= OnNavigationItemSelected;
            OrientationEventListener.Disable();

            base.DoOnDestroy();
        }

        /// <summary>
        /// The menu items stand in the pager's tab order, so the item's index is the page to show.
        /// </summary>
        private void OnNavigationItemSelected(object sender, BottomNavigationView.NavigationItemSelectedEventArgs e)
        {
            var menu = _bottomNavigationView.Menu;
            for (var index = 0; index < menu.Size(); index++)
            {
                if (menu.GetItem(index).ItemId == e.Item.ItemId)
                {
                    _viewPager.SetCurrentItem(index, false);
                    break;
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// A view model asks for the bottom tab at that position (the basket, or the search to
        /// change the filters): selecting its menu item runs the bound command and shows its page,
        /// as the user's tap does.
        /// </summary>
        private void OnTabNavigation(TabNavigationMessage message)
        {
            _bottomNavigationView.SelectedItemId = _bottomNavigationView.Menu.GetItem(message.TabNumber).ItemId;
        }

        /// <summary>
        /// Back first goes to the screen shown in the current tab: a fragment that handles it
        /// itself (IBackHandler) decides, otherwise the tab's own back stack is popped. Only a tab
        /// at its first screen leaves the app.
        /// </summary>
        public override async void OnBackPressed()
        {
            var fragment = (Mvx.IoCProvider.Resolve<IMvxAndroidViewPresenter>() as TabViewPresenter)?.CurrentFragment();

            if (fragment is IBackHandler backHandler && await backHandler.OnBackPressed())
            {
                return;
            }

            var tabFragmentManager = fragment?.ParentFragmentManager;
            if (tabFragmentManager != null && tabFragmentManager.BackStackEntryCount > 0)
            {
                tabFragmentManager.PopBackStack();
                return;
            }

            base.OnBackPressed();
        }
    }
}
