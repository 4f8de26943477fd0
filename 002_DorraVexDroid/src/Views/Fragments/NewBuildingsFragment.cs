/*
 * Runs the Android filter screen for new-building searches, shown as a tab of HomeFragment and
 * backed by NewBuildingsFilterViewModel. DoOnViewCreated sets up the recyclers and finds the
 * container views and the three custom tabs, then selects the first tab. DoBind ties labels,
 * values, click commands and collections to view-model properties and activates them as one set.
 * SelectTab is the only place that switches between flat, parking and storage searches: it
 * restyles the tabs, shows or hides filter sections and writes SearchPropertyType back to the view
 * model.
 */
using System;
using System.Linq;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content.Resources;
using AndroidX.RecyclerView.Widget;
using FFImageLoading.Views;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Combiners;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.DroidX.RecyclerView.ItemTemplates;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.SearchBuildings;
using DorraVex.Core.ViewModels.SearchBuildings.AdditionalFilters;
using DorraVex.Droid.Adapter;
using DorraVex.Droid.Adapter.Decorators;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Converters;
using DorraVex.Droid.Extensions;
using DorraVex.Droid.Views.Controls;

namespace DorraVex.Droid.Views.Fragments
{
    /// <summary>
    /// Places the fragment as a tab inside HomeFragment, using the host's viewPager and tabs views,
    /// with the first argument as the tab title.
    /// </summary>
    [MvxTabLayoutPresentation(
        "Новостройки",
        Resource.Id.viewPager,
        Resource.Id.tabs,
        null,
        false,
        null,
        false,
        FragmentHostViewType = typeof(HomeFragment))]
    [Register("NewBuildingsFragment")]
    public class NewBuildingsFragment : BaseBuildingsFilterFragment<NewBuildingsFilterViewModel>
    {
        /// <summary>
        /// Created in DoOnViewCreated and null before then. SpanCount reads and writes through it,
        /// so it can be bound before the view exists.
        /// </summary>
        private GridLayoutManager _gridLayoutManager;
        /// <summary>
        /// Looked up by id in DoOnViewCreated. SelectTab shows this room counter section only for
        /// the flat tab.
        /// </summary>
        private LinearLayout _roomCounter;
        private LinearLayout _developersContainer;
        /// <summary>
        /// Shown by SelectTab for the flat and parking tabs and hidden for storage.
        /// </summary>
        private LinearLayout _moreFiltersContainer;

        public NewBuildingsFragment() : base(Resource.Layout.fragmentbuildingsfilter)
        {
        }

        /// <summary>
        /// Bound to the room counter count in DoBind, so the grid gives every room counter its own
        /// column on a single row. For example, 4 counters give 4 columns. Before the layout
        /// manager exists, the getter reports 1 and the setter ignores the value.
        /// </summary>
        public int SpanCount
        {
            get => _gridLayoutManager?.SpanCount ?? 1;
            set
            {
                if (_gridLayoutManager == null)
                    return;
                // GridLayoutManager rejects span counts below 1, so an empty collection (count 0)
                // is clamped to one column.
                _gridLayoutManager.SpanCount = Math.Max(value, 1);
            }
        }

        /// <summary>
        /// This property and the five below it are write-only binding targets. When the view model
        /// marks a value as default, its text gets the first colour; otherwise it gets the second
        /// colour, which is also the colour SelectTab gives the active tab.
        /// </summary>
        public bool IsCeilingHeightDefault
        {
            set => ceilingHeightTextView.SetTextColor(value ? Color.Rgb(177, 182, 187) : Color.Rgb(252, 23, 51));
        }

        public bool IsPereustupkaDefault
        {
            set => pereustupkaTextView.SetTextColor(value ? Color.Rgb(177, 182, 187) : Color.Rgb(252, 23, 51));
        }

        public bool IsLocationDefault
        {
            set => locationTextView.SetTextColor(value ? Color.Rgb(177, 182, 187) : Color.Rgb(252, 23, 51));
        }

        public bool IsApartmentDefault
        {
            set => apartmentValue.SetTextColor(value ? Color.Rgb(177, 182, 187) : Color.Rgb(252, 23, 51));
        }

        public bool IsKeysDateDefault
        {
            set => keysDateNameLabel.SetTextColor(value ? Color.Rgb(177, 182, 187) : Color.Rgb(252, 23, 51));
        }

        public bool IsMortgageSelectionDefault
        {
            set => mortgageSelectionValue.SetTextColor(value ? Color.Rgb(177, 182, 187) : Color.Rgb(252, 23, 51));
        }

        protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
        {
            // Runs the base setup first, because the views used below are members this fragment
            // inherits.
            base.DoOnViewCreated(view, savedInstanceState);

            // floorsInBuildingToContainer is hidden here, but SelectTab(0) at the end of this
            // method makes it visible again. As a result, it stays hidden only on the parking and
            // storage tabs.
            deliveryYearContainer.Visibility = ViewStates.Gone;
            floorsInBuildingToContainer.Visibility = ViewStates.Gone;

            // The adapter uses the fragment's binding context so that each room counter view
            // holder can bind to its item view model.
            roomAmountRecycler.Adapter = new RecycleViewBindableAdapter((IMvxAndroidBindingContext)BindingContext);
            // The initial span uses the same clamped count that the SpanCount binding later keeps
            // in sync.
            var spanCount = Math.Max(ViewModel.RoomCountersItemsCollection.Count, 1);
            _gridLayoutManager = new GridLayoutManager(Context, spanCount);
            roomAmountRecycler.SetLayoutManager(_gridLayoutManager);
            // Maps each RoomCounterItemViewModel to RoomCounterItemViewHolder inflated from the
            // grid item layout. Items of other types have no template here.
            roomAmountRecycler.ItemTemplateSelector = new TemplateSelector().AddElement<RoomCounterItemViewModel, RoomCounterItemViewHolder>(Resource.Layout.collectionitemgrid);
            roomAmountRecycler.AddItemDecoration(new SelectableItemsDecorator());

            // DoBind binds ItemsSource on the Adapter of this recycler, and of the floor and
            // finishes recyclers. Each of them must therefore be set up before the binding set is
            // applied.
            SetupRecyclerView(moreFiltersRecycler);
            moreFiltersRecycler.ItemTemplateSelector = new TemplateSelector()
                          .AddElement<SearchFilterMoreFilterItemViewModel, SearchFilterRemovableItemViewHolder>(Resource.Layout.searchfilterremovableitem);

            SetupRecyclerView(finishesRecycler);
            finishesRecycler.ItemTemplateSelector = new TemplateSelector()
                          .AddElement<FinishItemViewModel, SearchFilterRemovableItemViewHolder>(Resource.Layout.searchfilterremovableitem);

            _roomCounter = view.FindViewById<LinearLayout>(Resource.Id.roomAmountContainer);
            _developersContainer = view.FindViewById<LinearLayout>(Resource.Id.devsContainer);
            _moreFiltersContainer = view.FindViewById<LinearLayout>(Resource.Id.moreFiltersContainer);

            SetupRecyclerView(floorRecycler);
            floorRecycler.ItemTemplateSelector = new TemplateSelector().AddElement<SingleTextItemViewModel, SearchFilterRemovableItemViewHolder>(Resource.Layout.searchfilterremovableitem);
            // The custom tab strip is made visible here because this screen needs the flat,
            // parking and storage switch.
            _tabsLayout = view.FindViewById<FrameLayout>(Resource.Id.customTabs);
            _flatTab = view.FindViewById<TextView>(Resource.Id.childsCountOne);
            _parkingTab = view.FindViewById<TextView>(Resource.Id.childsCountInfant);
            _storageTab = view.FindViewById<TextView>(Resource.Id.childsCountPreschool);
            _tabsLayout.Visibility = ViewStates.Visible;

            // The tab indices 0, 1 and 2 must match the cases in SelectTab.
            _flatTab.Click += (s, e) => SelectTab(0);
            _parkingTab.Click += (s, e) => SelectTab(1);
            _storageTab.Click += (s, e) => SelectTab(2);
            // The strip and each tab get the same 8 dp corner radius, converted to pixels for the
            // current density.
            view.FindViewById(Resource.Id.tabLayout).SetRoundedCorners(view.Context.DpToPx(8));
            _flatTab.SetRoundedCorners(view.Context.DpToPx(8));
            _parkingTab.SetRoundedCorners(view.Context.DpToPx(8));
            _storageTab.SetRoundedCorners(view.Context.DpToPx(8));

            // The view model drives the search button's enabled state through this callback rather
            // than through a binding.
            ViewModel.OnSetSearchButtonState = state => showButton.Enabled = state;
            // Selecting the first tab sets the initial section visibility and sets
            // SearchPropertyType to Flat. Analytics are reported only if the type was not already
            // Flat.
            SelectTab(0);
        }

        protected override void DoBind()
        {
            base.DoBind();

            // None of the bindings below take effect until set.Apply() runs at the end of this
            // method.
            var set = this.CreateBindingSet<NewBuildingsFragment, NewBuildingsFilterViewModel>();

            set.Bind(roomAmountSwitcherLabel).To(vm => vm.EuroString);
            // Updates the grid columns whenever the view model reports a new count for the room
            // counter collection.
            set.Bind(this).For(v => v.SpanCount).To(vm => vm.RoomCountersItemsCollection.Count);

            set.Bind(mortgageSelectionLabel).To(vm => vm.MortgageSelectionString);
            set.Bind(mortgageSelectionContainer).For(v => v.BindClick()).To(vm => vm.SelectMortgageSelectionCommand);
            set.Bind(mortgageSelectionValue).To(vm => vm.MortgageSelectionValue);
            // Bind() with no target binds the fragment itself, the same as the Bind(this) calls
            // further down.
            set.Bind().For(nameof(IsMortgageSelectionDefault)).To(vm => vm.IsMortgageSelectionDefault);

            set.Bind(roomAmountSwitcherLabel).For(v => v.Selected).To(vm => vm.IsEuroRoomTypesSelected);

            set.Bind(roomAmountSwitcherLabel).For(v => v.BindClick()).To(vm => vm.SwitchRoomTypesPresentationCommand);
            set.Bind(roomAmountLabel).For(v => v.Text).To(vm => vm.RoomCountersCollectionTitle);
            // These items are rendered through the template selector set up in DoOnViewCreated.
            set.Bind(roomAmountRecycler).For(v => v.ItemsSource).To(vm => vm.RoomCountersItemsCollection);

            set.Bind(moreFiltersLabel).To(vm => vm.MoreFiltersString);
            set.Bind(moreFiltersContainer).For(v => v.BindClick()).To(vm => vm.SelectMoreFiltersCommand);
            set.Bind(moreFiltersRecycler.Adapter).For(v => v.ItemsSource).To(vm => vm.MoreFiltersItemsCollection);
            set.Bind(moreFiltersRecycler).For(v => v.Visibility).To(vm => vm.AnyMoreFilterSelected).WithConversion(BoolToGoneConverter.Instance);

            set.Bind(floorLabel).To(vm => vm.FloorString);
            set.Bind(floorTextView).To(vm => vm.FloorValue);
            set.Bind(floorContainer).For(v => v.BindClick()).To(vm => vm.FloorCommand);
            set.Bind(floorRecycler.Adapter).For(v => v.ItemsSource).To(vm => vm.FloorFilterItemsCollection);
            set.Bind(floorRecycler).For(v => v.Visibility).To(vm => vm.AnyFloorFilterSelected).WithConversion(BoolToGoneConverter.Instance);

            set.Bind(areaMeterCostLabel).To(vm => vm.AreaMeterCostString);
            set.Bind(areaMeterCostContainer).For(v => v.BindClick()).To(vm => vm.ShowAreaMeterCostBottomSheetCommand);
            set.Bind(areaMeterCostValue).For(v => v.Text).To(vm => vm.AreaMeterCostValue);

            set.Bind(kitchenAreaLabel).To(vm => vm.KitchenAreaString);
            set.Bind(kitchenAreaContainer).For(v => v.BindClick()).To(vm => vm.ShowKitchenAreaBottomSheetCommand);
            set.Bind(kitchenAreaValue).For(v => v.Text).To(vm => vm.KitchenAreaValue);

            set.Bind(finishLabel).To(vm => vm.FinishString);
            set.Bind(finishTextView).To(vm => vm.DoesntMetterString);
            // The combiner negates AnyFinishesSelected, so the placeholder text is visible only
            // while no finishes are selected.
            set.Bind(finishTextView).For(v => v.BindVisible()).ByCombining(new MvxNotValueCombiner(), nameof(NewBuildingsFilterViewModel.AnyFinishesSelected));
            set.Bind(finishContainer).For(v => v.BindClick()).To(vm => vm.FinishCommand);
            set.Bind(finishesRecycler.Adapter).For(v => v.ItemsSource).To(vm => vm.FinishesItemsCollection);
            set.Bind(finishesRecycler).For(v => v.Visibility).To(vm => vm.AnyFinishesSelected).WithConversion(BoolToGoneConverter.Instance);

            set.Bind(ceilingHeightLabel).To(vm => vm.CeilingHeightString);
            set.Bind(ceilingHeightTextView).To(vm => vm.CeilingHeightValue);
            set.Bind(ceilingHeightContainer).For(v => v.BindClick()).To(vm => vm.CeilingHeightCommand);
            // Binds by property name to the write-only setter. The view model's flag then
            // recolours the ceiling-height value.
            set.Bind(this).For(nameof(IsCeilingHeightDefault)).To(vm => vm.IsCeilingHeightDefault);

            set.Bind(pereustupkaLabel).To(vm => vm.PereustupkaString);
            set.Bind(pereustupkaTextView).To(vm => vm.PereustupkaValue);
            set.Bind(pereustupkaContainer).For(v => v.BindClick()).To(vm => vm.PereustupkaCommand);
            set.Bind(this).For(nameof(IsPereustupkaDefault)).To(vm => vm.IsPereustupkaDefault);

            set.Bind(keysDateNameLabel).To(vm => vm.KeysDateName);
            set.Bind(keysDateLabel).To(vm => vm.KeysDateString);
            set.Bind(keysDateContainer).For(v => v.BindClick()).To(vm => vm.SelectKeysDateCommand);
            // A string literal is used here instead of nameof, so renaming IsKeysDateDefault
            // requires updating this string as well.
            set.Bind(this).For("IsKeysDateDefault").To(vm => vm.IsKeysDateDefault);

            set.Bind(locationLabel).To(vm => vm.LocationString);
            set.Bind(locationTextView).To(vm => vm.LocationValue);
            set.Bind(locationContainer).For(v => v.BindClick()).To(vm => vm.LocationCommand);
            set.Bind(this).For(nameof(IsLocationDefault)).To(vm => vm.IsLocationDefault);

            set.Bind(apartmentLabel).To(vm => vm.ApartmentString);
            set.Bind(apartmentValue).To(vm => vm.ApartmentsValue);
            set.Bind(apartmentContainer).For(v => v.BindClick()).To(vm => vm.SelectApartmentCommand);
            set.Bind(this).For(nameof(IsApartmentDefault)).To(vm => vm.IsApartmentDefault);

            // Activates every binding declared above in one step.
            set.Apply();
        }

        /// <summary>
        /// These fields are assigned in DoOnViewCreated. SelectTab dereferences them, so it must
        /// not run before then.
        /// </summary>
        private FrameLayout _tabsLayout;
        private TextView _flatTab;
        private TextView _parkingTab;
        private TextView _storageTab;

        /// <summary>
        /// Switches the search between flat (0), parking (1) and storage (2). Any other index
        /// leaves every tab unselected and changes no sections or property type.
        /// </summary>
        private void SelectTab(int index)
        {

            // Every tab is first reset to the unselected style, so only the tab styled in the
            // matching case below ends up highlighted.
            _flatTab.SetBackgroundColor(new Color(ResourcesCompat.GetColor(Resources, Resource.Color.almostWhiteGrey, null)));
            _parkingTab.SetBackgroundColor(new Color(ResourcesCompat.GetColor(Resources, Resource.Color.almostWhiteGrey, null)));
            _storageTab.SetBackgroundColor(new Color(ResourcesCompat.GetColor(Resources, Resource.Color.almostWhiteGrey, null)));
            _flatTab.SetTextColor(Color.Rgb(147, 152, 156));
            _parkingTab.SetTextColor(Color.Rgb(147, 152, 156));
            _storageTab.SetTextColor(Color.Rgb(147, 152, 156));

            switch (index)
            {
                // Flat shows every section. Mortgage selection is still hidden, as it is in every
                // case of this switch.
                case 0:

                    floorsInBuildingToContainer.Visibility = ViewStates.Visible;
                    keysDateContainer.Visibility = ViewStates.Visible;
                    kitchenAreaContainer.Visibility = ViewStates.Visible;
                    areaMeterCostContainer.Visibility = ViewStates.Visible;

                    _flatTab.SetBackgroundColor(Color.White);
                    _flatTab.SetTextColor(Color.Rgb(252, 23, 51));
                    mortgageSelectionContainer.Visibility = ViewStates.Gone;
                    _roomCounter.Visibility = ViewStates.Visible;
                    _developersContainer.Visibility = ViewStates.Visible;
                    _moreFiltersContainer.Visibility = ViewStates.Visible;
                    _additionalFiltersContainer.Visibility = ViewStates.Visible;
                    apartmentContainer.Visibility = ViewStates.Visible;

                    // The comparison must happen before the assignment below. This way,
                    // re-selecting the flat tab, including the initial call, does not report a tab
                    // change.
                    if (ViewModel.SearchPropertyType != PropertyType.Flat)
                    {
                        Mvx.IoCProvider.Resolve<DorraVex.Core.Services.Analytics.IAnalyticsService>().Report("page_main_tab_Flats");
                    }

                    ViewModel.SearchPropertyType = PropertyType.Flat;
                    break;
                // Parking hides the flat-only sections but keeps the developers and more-filters
                // sections.
                case 1:
                    floorsInBuildingToContainer.Visibility = ViewStates.Gone;
                    keysDateContainer.Visibility = ViewStates.Gone;
                    kitchenAreaContainer.Visibility = ViewStates.Gone;
                    areaMeterCostContainer.Visibility = ViewStates.Gone;
                    _parkingTab.SetBackgroundColor(Color.White);
                    _parkingTab.SetTextColor(Color.Rgb(252, 23, 51));
                    mortgageSelectionContainer.Visibility = ViewStates.Gone;
                    _roomCounter.Visibility = ViewStates.Gone;
                    _developersContainer.Visibility = ViewStates.Visible;
                    _moreFiltersContainer.Visibility = ViewStates.Visible;
                    _additionalFiltersContainer.Visibility = ViewStates.Gone;
                    apartmentContainer.Visibility = ViewStates.Gone;
                    ViewModel.SearchPropertyType = PropertyType.Parking;
                    // Unlike the flat case, this report is sent on every call, including repeated
                    // clicks on the already active tab.
                    Mvx.IoCProvider.Resolve<DorraVex.Core.Services.Analytics.IAnalyticsService>().Report("page_main_tab_Parking");
                    break;
                // Storage shows only the developers section out of the sections this method
                // controls, and also hides more filters.
                case 2:
                    floorsInBuildingToContainer.Visibility = ViewStates.Gone;
                    keysDateContainer.Visibility = ViewStates.Gone;
                    kitchenAreaContainer.Visibility = ViewStates.Gone;
                    areaMeterCostContainer.Visibility = ViewStates.Gone;
                    _storageTab.SetBackgroundColor(Color.White);
                    _storageTab.SetTextColor(Color.Rgb(252, 23, 51));
                    mortgageSelectionContainer.Visibility = ViewStates.Gone;
                    _roomCounter.Visibility = ViewStates.Gone;
                    _developersContainer.Visibility = ViewStates.Visible;
                    _moreFiltersContainer.Visibility = ViewStates.Gone;
                    _additionalFiltersContainer.Visibility = ViewStates.Gone;
                    apartmentContainer.Visibility = ViewStates.Gone;
                    ViewModel.SearchPropertyType = PropertyType.Storage;
                    // Like the parking case, this report is sent on every call, even when storage
                    // is already the selected type.
                    Mvx.IoCProvider.Resolve<DorraVex.Core.Services.Analytics.IAnalyticsService>().Report("page_main_tab_StoreRoom");
                    break;
            }

        }

    }
}
