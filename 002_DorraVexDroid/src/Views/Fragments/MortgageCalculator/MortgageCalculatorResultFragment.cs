/*
 * Shows a mortgage calculation schedule as a bound list, with an info button that explains the
 * figures. When the view is created, the recycler view gets a vertical layout, a bindable adapter
 * sharing the fragment's binding context, and a template selector that picks a row layout from
 * each item's view-model type. Pressing the info button first logs an analytics event. It then
 * opens a bottom sheet on the current top activity's UI thread.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.DroidX.RecyclerView.ItemTemplates;
using MvvmCross;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.Login;
using DorraVex.Core.ViewModels.MortgageCalculator;
using DorraVex.Droid.Adapter;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Views.Controls;
using DorraVex.Droid.Views.Fragments.Abstractions;
using DorraVex.Droid.Views.Fragments.Interaction;
using DorraVex.Droid.Views.Fragments.MortgageSection;

namespace DorraVex.Droid.Views.Fragments.MortgageCalculator
{
    /// <summary>
    /// Each attribute pairs a host view model and container id with, for the main screen, a host
    /// fragment type. This lets the presenter open the same screen inside the side menu, home,
    /// mortgage or cabinet frames, or inside the login flows.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true, AddToBackStack = true, ActivityHostViewModelType = typeof(MainViewModel), FragmentHostViewType = typeof(SideMenuFragment))]
    [MvxFragmentPresentation(typeof(LoginViewModel), Resource.Id.fragment_container, false, ActivityHostViewModelType = typeof(LoginViewModel), AddToBackStack = true)]
    [MvxFragmentPresentation(typeof(LoginByEmailViewModel), Resource.Id.fragment_container, false, ActivityHostViewModelType = typeof(LoginByEmailViewModel))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.mortgage_content_frame, true, AddToBackStack = true, ActivityHostViewModelType = typeof(MainViewModel), FragmentHostViewType = typeof(MortgageMainFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.home_content_frame, true, AddToBackStack = true, ActivityHostViewModelType = typeof(MainViewModel), FragmentHostViewType = typeof(HomeFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.cabinet_content_frame, true, AddToBackStack = true, ActivityHostViewModelType = typeof(MainViewModel), FragmentHostViewType = typeof(CabinetFragment))]
    public class MortgageCalculatorResultFragment : BaseFragmentTitled<MortgageCalculatorResultViewModel>
    {
        public MortgageCalculatorResultFragment() : base(Resource.Layout.fragment_mortgage_calculator_result)
        {
            HasSubtitleTextView = true;
        }

        protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
        {
            base.DoOnViewCreated(view, savedInstanceState);
            
            // The adapter is built with the fragment's BindingContext so every row binds against
            // the items of the view model's collection.
            var rvResult = view.FindViewById<MvxRecyclerView>(Resource.Id.rvResult);
            rvResult.SetLayoutManager(new LinearLayoutManager(RequireContext()));
            rvResult.Adapter = new RecycleViewBindableAdapter(BindingContext);
            // Two item types are mapped. MortgageCalculatorItemViewModel rows inflate
            // item_calculating with CardViewHolder, and MortgageCalculatorYearItem rows inflate
            // item_calculating_rate with EmptyFeedItemViewHolder.
            rvResult.ItemTemplateSelector = new TemplateSelector()
                .AddElement<MortgageCalculatorItemViewModel, CardViewHolder>(Resource.Layout.item_calculating)
                .AddElement<MortgageCalculatorYearItem, EmptyFeedItemViewHolder>(Resource.Layout.item_calculating_rate) as IMvxTemplateSelector;
            
            view.FindViewById<ImageButton>(Resource.Id.infoBtn).Click += (_, __) =>
            {
                // The event is reported before the activity lookup, so it is logged even when no
                // sheet can be shown.
                Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_mortgagegraphic_btn_Info");

                var currentActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
                
                // When no top activity is resolved, the null-conditional call skips the sheet
                // entirely.
                currentActivity?.RunOnUiThread(() =>
                {
                    var body = AppStrings.Note;
                    // The body comes from AppStrings.Note, and a fixed Russian disclaimer about
                    // the schedule's figures is passed as the last argument.
                    var infoBottomSheet = new InfoBottomSheet(currentActivity, Resource.Style.Theme_BottomSheetDialogStyles, BindingContext, body, "Расчеты в графике являются предварительными\nи носят исключительно информационный\nи ознакомительный характер");
                    infoBottomSheet.Show();
                });
            };
        }
    }
}
