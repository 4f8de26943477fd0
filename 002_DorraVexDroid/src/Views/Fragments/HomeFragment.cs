/*
 * Hosts the home search screen: two buttons act as a switch over a non-swipeable pager that holds
 * the new-building and commercial filter pages, with a city selector and a refresh menu item
 * alongside. When the view is created it starts data loading, finds and wires the controls, rounds
 * their corners and selects the first tab. Each tab handler moves the pager, restyles both buttons
 * and writes the same index to the view model, so the page shown, the styling and CurrentTabIndex
 * stay in step. A city click tints the selector while a city-change flow runs, reports analytics,
 * then restores the colour and completes the change on the UI thread.
 */
using Acr.UserDialogs;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.Content.Resources;
using DK.Ostebaronen.Droid.ViewPagerIndicator;
using MvvmCross;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Helpers;
using DorraVex.Core.Interfaces;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.SearchBuildings;
using DorraVex.Droid.Extensions;
using DorraVex.Droid.Views.Activities;
using DorraVex.Droid.Views.Fragments.Abstractions;
using System;
using System.Threading.Tasks;

namespace DorraVex.Droid.Views.Fragments
{
    [MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.viewpager, ActivityHostViewModelType = typeof(MainViewModel), Title = nameof(HomeFragment))]
    [Android.Runtime.Register("HomeFragment")]
    public class HomeFragment : BaseFragmentTitled<SearchBuildingsViewModel>
    {
        View _newButton;

        TextView _newText;

        ImageView _newButtonIcon;

        View _commercialButton;

        TextView _commercialText;

        ImageView _commercialButtonIcon;

        Controls.NonSwipeableViewPager _viewPager;

        /// <summary>
        /// Resolved from the IoC container on every access rather than stored in a field.
        /// </summary>
        IAnalyticsService AnalyticsService => Mvx.IoCProvider.Resolve<IAnalyticsService>();

        private LinearLayout _cityLayout;
        private ImageView _cityImage;
        private TextView _cityText;

        public HomeFragment()
            : base(Resource.Layout.fragment_home)
        {
            // HasOptionsMenu is needed for OnCreateOptionsMenu to be called. IsTab and
            // HasSubtitleTextView are flags read by the titled base fragment.
            HasOptionsMenu = true;
            IsTab = true;
            HasSubtitleTextView = true;
        }

        protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
        {
            base.DoOnViewCreated(view, savedInstanceState);

            // The task is not awaited, so loading runs while the controls below are found and
            // wired.
            ViewModel.LoadDataAsync();
       
            _newText = View.FindViewById<TextView>(Resource.Id.newbuilding_text);
            _newButton = View.FindViewById(Resource.Id.newbuilding_button);
            _newButtonIcon = View.FindViewById<ImageView>(Resource.Id.newbuilding_icon);

            _commercialText = View.FindViewById<TextView>(Resource.Id.commercial_text);
            _commercialButton = View.FindViewById(Resource.Id.commercial_button);
            _commercialButtonIcon = View.FindViewById<ImageView>(Resource.Id.commercial_icon);

            _viewPager = View.FindViewById<Controls.NonSwipeableViewPager>(Resource.Id.HomeViewPager);
            // Paging is turned off so that only the two buttons change pages. A swipe would move
            // the pager without updating the button styling or CurrentTabIndex.
            _viewPager.SetPagingEnabled(false);
            _newButton.Click += NewBuildingTabSelected;
            _commercialButton.Click += CommercialTabSelected;

            // The 8 dp corner radius is converted to pixels for the device density before being
            // applied to the container and both buttons.
            View.FindViewById(Resource.Id.centerControlsLayout).SetRoundedCorners(view.Context.DpToPx(8));
            _newButton.SetRoundedCorners(view.Context.DpToPx(8));
            _commercialButton.SetRoundedCorners(view.Context.DpToPx(8));

            _cityLayout = View.FindViewById<LinearLayout>(Resource.Id.main_page_city_layout);
            _cityImage = View.FindViewById<ImageView>(Resource.Id.main_page_city_logo);
            _cityLayout.Click += _layoutCity_Click;
            _cityText = View.FindViewById<TextView>(Resource.Id.main_page_city_text);
           
            // Called with null arguments, which the handler never reads. This makes the initial
            // styling and the view model index match page 0.
            NewBuildingTabSelected(null, null);
        }

        private void _layoutCity_Click(object sender, EventArgs e)
        {
            // Tints the selector blue while the city change is in progress. The callback below
            // returns it to grey.
            _cityImage.SetColorFilter(new Color(Context.GetColor(Resource.Color.spbblue)), PorterDuff.Mode.SrcIn);
            _cityText.SetTextColor(new Color(Context.GetColor(Resource.Color.spbblue)));

            AnalyticsService.Report("page_main_btn_SelectCity");

            // The continuation runs on the current synchronization context, so the view updates
            // and CityChangeComplete happen on the UI thread. The selected city is read from the
            // task's Result.
            AppSettings.CityChangeBegin().ContinueWith(result =>
            {
                // Only these two city names send a city-specific event. Any other city sends only
                // the generic event reported above.
                if (result.Result.Name == "Санкт-Петербург")
                {
                    AnalyticsService.Report("page_main_btn_SelectCity_SPB");
                }
                else if (result.Result.Name == "Калининград")
                {
                    AnalyticsService.Report("page_main_btn_SelectCity_KLD");
                }

                _cityImage.SetColorFilter(new Color(Context.GetColor(Resource.Color.grey_001)), PorterDuff.Mode.SrcIn);
                _cityText.SetTextColor(new Color(Context.GetColor(Resource.Color.grey_001)));
                // The change is completed only after the colours are restored, and it receives the
                // city chosen in CityChangeBegin.
                AppSettings.CityChangeComplete(this, result.Result);
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void CommercialHolder()
        {
            var config = new ActionSheetConfig
            {
                Message = "Раздел находится в разработке.\nПожалуйста,обратитесь к Ивану Петрову:\n11-22-333 или +7-900-000-00-00"
            };

            config.Options = new System.Collections.Generic.List<ActionSheetOption>
                {
                    new ActionSheetOption("Позвонить 11-22-333", () => Mvx.IoCProvider.Resolve<IPlatformAction>().OpenDial("11-22-333")),
                    new ActionSheetOption("Позвонить +7-900-000-00-00", () => Mvx.IoCProvider.Resolve<IPlatformAction>().OpenDial("+7-900-000-00-00")),
                };

            config.Cancel = new ActionSheetOption("Ок");


            // Shows a native AlertDialog. The positive and negative buttons each open the dialer
            // through IPlatformAction with one of the numbers in the message, and the neutral
            // button just closes the dialog.
            var builder = new AlertDialog.Builder(Context);
            builder.SetMessage("Раздел находится в разработке.\nПожалуйста,обратитесь к Ивану Петрову:\n11-22-333 или +7-900-000-00-00");
            builder.SetPositiveButton("Позвонить 11-22-333", (o, e) =>
            {
                Mvx.IoCProvider.Resolve<IPlatformAction>().OpenDial("11-22-333");
            });
            builder.SetNegativeButton("Позвонить +7-900-000-00-00", (o, e) =>
            {
                Mvx.IoCProvider.Resolve<IPlatformAction>().OpenDial("+7-900-000-00-00");
            });
            builder.SetNeutralButton("Ок", (o, e) =>
            {
            });
            var dialog = builder.Create();
            dialog.Show();
            
        }

        private void CommercialTabSelected(object sender, EventArgs e)
        {
            // Index 1 selects the commercial page. The styling below is the exact mirror of
            // NewBuildingTabSelected, so both handlers must be changed together.
            _viewPager.CurrentItem = 1;
            _newText.SetTextColor(new Color(ResourcesCompat.GetColor(Resources, Resource.Color.grey_01, null)));
            _newButton.SetBackgroundColor(Color.Transparent);
            _commercialText.SetTextColor(new Color(ResourcesCompat.GetColor(Resources, Resource.Color.white, null)));
            _commercialButton.SetBackgroundColor(Color.White);
            _newButtonIcon.SetImageResource(Resource.Drawable.home_tab_new_off);
            _commercialButtonIcon.SetImageResource(Resource.Drawable.hometab_commercial_active);

            // Keeps the view model's tab index equal to the pager page set above.
            ViewModel.CurrentTabIndex = 1;
        }

        private void NewBuildingTabSelected(object sender, EventArgs e)
        {
            _viewPager.CurrentItem = 0;
            _newText.SetTextColor(new Color(ResourcesCompat.GetColor(Resources, Resource.Color.white, null)));
            _newButton.SetBackgroundColor(Color.White);
            _commercialText.SetTextColor(new Color(ResourcesCompat.GetColor(Resources, Resource.Color.grey_01, null)));
            _commercialButton.SetBackgroundColor(Color.Transparent);
            _newButtonIcon.SetImageResource(Resource.Drawable.hometab_new_active);
            _commercialButtonIcon.SetImageResource(Resource.Drawable.home_tab_commercial_off);

            ViewModel.CurrentTabIndex = 0;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // Adds the filter/favorites menu. Of its items, only the refresh item is handled in
            // OnOptionsItemSelected.
            inflater.Inflate(Resource.Menu.menu_filter_favorites, menu);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.filter_refresh_data)
            {
                // The reload runs on a thread-pool thread and is not awaited. Every item,
                // including refresh, still falls through to the base handler, whose result is
                // returned.
                Task.Run(ViewModel.ReloadAsync);
            }

            return base.OnOptionsItemSelected(item);
        }

        public override void OnResume()
        {
            base.OnResume();
        }
    }
}
