/*
 * Drives a building-search filter screen by looking up each filter widget in the inflated layout,
 * preparing the chip lists, and binding both to a filter view model. DoOnViewCreated stores every
 * widget in a protected field and gives five of the recyclers a bindable adapter, a horizontal
 * layout manager and a removable-chip template. DoBind then connects labels, value texts,
 * container taps and recycler item sources and visibility to properties and commands of
 * TViewModel. DoBind reads fields and recycler adapters that are only set during DoOnViewCreated,
 * so it can only succeed after that method has run. The fragment also exposes a write-only
 * property that the binding set drives to recolour the delivery-terms text.
 */
using AndroidX.AppCompat.Widget;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using DorraVex.Core.ViewModels.SearchBuildings;
using DorraVex.Core.ViewModels.SearchBuildings.AdditionalFilters;
using DorraVex.Droid.Adapter;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Utils;
using DorraVex.Droid.Views.Controls;
using DorraVex.Droid.Views.Fragments.Abstractions;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.Views;
using DorraVex.Core.ViewModels.LifeComplexes;
using DorraVex.Droid.Converters;

namespace DorraVex.Droid.Views.Fragments
{
    /// <summary>
    /// Generic fragment whose view model must derive from BaseFilterViewModel, because every
    /// binding in DoBind names a property or command of that type; derived fragments choose the
    /// layout through the constructor's resource id and reach the widgets through the protected
    /// fields below.
    /// </summary>
    public class BaseBuildingsFilterFragment<TViewModel> : BaseFragment<TViewModel> where TViewModel : BaseFilterViewModel
    {
        /// <summary>
        /// Widget references filled in DoOnViewCreated, mostly grouped per filter as a tappable
        /// container, a caption label, and either a value text or a chip recycler. FindViewById
        /// returns null when the layout has no view with the id, so a field stays null for a layout
        /// that lacks it.
        /// </summary>
        protected ViewGroup queryContainer;
        protected TextView queryField;
        protected ViewGroup mortgageSelectionContainer;
        protected TextView mortgageSelectionLabel;
        protected TextView mortgageSelectionValue;
        protected ViewGroup allLCContainer;
        protected TextView allLCLabel;
        protected CustomRecyclerView allLCRecycler;
        protected ViewGroup districtContainer;
        protected TextView districtLabel;
        protected CustomRecyclerView districtRecycler;
        protected ViewGroup subwayContainer;
        protected TextView subwayLabel;
        protected CustomRecyclerView subwayRecycler;
        protected ViewGroup mapAreaContainer;
        protected TextView mapAreaLabel;
        protected ImageView mapAreaImageView;
        protected ImageButton mapAreaRemoveImageButton;
        protected TextView roomAmountLabel;
        protected ViewGroup roomAmountContainer;
        protected CustomRecyclerView roomAmountRecycler;
        protected TextView roomAmountSwitcherLabel;
        protected TextView fullCostLabel;
        protected ViewGroup fullCostContainer;
        protected TextView fullCostValue;
        protected TextView areaMeterCostLabel;
        protected ViewGroup areaMeterCostContainer;
        protected TextView areaMeterCostValue;
        protected TextView kitchenAreaLabel;
        protected ViewGroup kitchenAreaContainer;
        protected TextView kitchenAreaValue;
        protected TextView livingSpaceSizeLabel;
        protected ViewGroup livingSpaceSizeContainer;
        protected TextView livingSpaceSizeValue;
        protected TextView floorsInBuildingToLabel;
        protected ViewGroup floorsInBuildingToContainer;
        protected TextView floorsInBuildingToValue;
        protected TextView deliveryYearLabel;
        protected ViewGroup deliveryYearContainer;
        protected CustomRecyclerView deliveryYearRecycler;
        protected ViewGroup deliveryParamsContainer;
        protected ViewGroup deliveryTermsContainer;
        protected TextView deliveryTermsLabel;
        protected TextView deliveryTermsNameLabel;
        protected ViewGroup keysDateContainer;
        protected TextView keysDateLabel;
        protected TextView keysDateNameLabel;
        protected ViewGroup buildingDeveloperContainer;
        protected TextView buildingDeveloperLabel;
        protected CustomRecyclerView buildingDeveloperRecycler;
        protected ViewGroup metroDistanceContainer;
        protected TextView metroDistanceLabel;
        protected TextView metroDistanceTextView;

        protected TextView moreFiltersLabel;
        protected ViewGroup moreFiltersContainer;
        protected CustomRecyclerView moreFiltersRecycler;
        
        protected TextView floorLabel;       
        protected ViewGroup floorContainer;
        protected CustomRecyclerView floorRecycler;
        protected TextView floorTextView;
        protected ViewGroup finishContainer;
        protected TextView finishLabel;
        protected TextView finishTextView;
        protected CustomRecyclerView finishesRecycler;
        protected ViewGroup ceilingHeightContainer;
        protected TextView ceilingHeightLabel;
        protected TextView ceilingHeightTextView;
        protected ViewGroup pereustupkaContainer;
        protected TextView pereustupkaLabel;
        protected TextView pereustupkaTextView;
        protected ViewGroup locationContainer;
        protected TextView locationLabel;
        protected TextView locationTextView;
        protected TextView uniqueAdvancesLabel;
        protected ViewGroup uniqueAdvancesContainer;
        protected CustomRecyclerView uniqueAdvancesRecycler;
        protected TextView statusesLabel;
        protected ViewGroup statusesContainer;
        protected TextView statusesValue;
        protected TextView apartmentLabel;
        protected ViewGroup apartmentContainer;
        protected TextView apartmentValue;
        /// <summary>
        /// Looked up as a LinearLayout rather than a plain ViewGroup, unlike the other containers,
        /// and not bound in this class.
        /// </summary>
        protected LinearLayout _additionalFiltersContainer;

        /// <summary>
        /// Both its caption and its tap are bound in DoBind, to the results-button title and the
        /// show-results command.
        /// </summary>
        protected AppCompatButton showButton;

        /// <summary>
        /// Calls the base first, then resolves every widget by id, and finally prepares the chip
        /// recyclers; the order matters because SetupRecyclerView dereferences the recycler fields
        /// found above.
        /// </summary>
        protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
        {
            base.DoOnViewCreated(view, savedInstanceState);

            showButton = view.FindViewById<AppCompatButton>(Resource.Id.show_button);
            
            // Each lookup casts to the requested widget type; the resource ids must exist in the
            // layout passed to the constructor, or the field is left null.
            queryContainer              = view.FindViewById<ViewGroup>(Resource.Id.query_container);
            queryField                  = view.FindViewById<TextView>(Resource.Id.query_field);
            
            mortgageSelectionContainer  = view.FindViewById<ViewGroup>(Resource.Id.mortgage_selection_container);
            mortgageSelectionLabel      = view.FindViewById<TextView>(Resource.Id.mortgage_selection_label);
            mortgageSelectionValue      = view.FindViewById<TextView>(Resource.Id.mortgage_selection_value);

            allLCContainer              = view.FindViewById<ViewGroup>(Resource.Id.all_lc_container);
            allLCLabel                  = view.FindViewById<TextView>(Resource.Id.all_lc_label);
            allLCRecycler               = view.FindViewById<CustomRecyclerView>(Resource.Id.all_lc_recycler);

            districtContainer           = view.FindViewById<ViewGroup>(Resource.Id.district_container);
            districtLabel               = view.FindViewById<TextView>(Resource.Id.district_label);
            districtRecycler            = view.FindViewById<CustomRecyclerView>(Resource.Id.district_recycler);

            subwayContainer             = view.FindViewById<ViewGroup>(Resource.Id.subway_container);
            subwayLabel                 = view.FindViewById<TextView>(Resource.Id.subway_label);
            subwayRecycler              = view.FindViewById<CustomRecyclerView>(Resource.Id.subway_recycler);

            // The room-amount widgets, including the switcher label, are only looked up here;
            // nothing in this class binds them.
            roomAmountLabel             = view.FindViewById<TextView>(Resource.Id.room_amount_label);
            roomAmountContainer         = view.FindViewById<ViewGroup>(Resource.Id.room_amount_container);
            roomAmountRecycler          = view.FindViewById<CustomRecyclerView>(Resource.Id.room_amount_recycler);
            roomAmountSwitcherLabel      = view.FindViewById<TextView>(Resource.Id.room_amount_switcher_label);

            mapAreaLabel                = view.FindViewById<TextView>(Resource.Id.map_area_label);
            mapAreaContainer            = view.FindViewById<ViewGroup>(Resource.Id.map_area_container);
            mapAreaImageView            = view.FindViewById<ImageView>(Resource.Id.map_area_image_view);
            mapAreaRemoveImageButton    = view.FindViewById<ImageButton>(Resource.Id.map_area_remove_image_button);

            fullCostLabel               = view.FindViewById<TextView>(Resource.Id.full_cost_label);
            fullCostContainer           = view.FindViewById<ViewGroup>(Resource.Id.full_cost_container);
            fullCostValue               = view.FindViewById<TextView>(Resource.Id.full_cost_value);

            areaMeterCostLabel          = view.FindViewById<TextView>(Resource.Id.area_meter_cost_label);
            areaMeterCostContainer      = view.FindViewById<ViewGroup>(Resource.Id.area_meter_cost_container);
            areaMeterCostValue          = view.FindViewById<TextView>(Resource.Id.area_meter_cost_value);

            kitchenAreaLabel            = view.FindViewById<TextView>(Resource.Id.kitchen_area_label);
            kitchenAreaContainer        = view.FindViewById<ViewGroup>(Resource.Id.kitchen_area_container);
            kitchenAreaValue            = view.FindViewById<TextView>(Resource.Id.kitchen_area_value);

            livingSpaceSizeLabel        = view.FindViewById<TextView>(Resource.Id.living_space_size_label);
            livingSpaceSizeContainer    = view.FindViewById<ViewGroup>(Resource.Id.living_space_size_container);
            livingSpaceSizeValue        = view.FindViewById<TextView>(Resource.Id.living_space_size_value);

            floorsInBuildingToLabel     = view.FindViewById<TextView>(Resource.Id.floors_in_building_to_label);
            floorsInBuildingToContainer = view.FindViewById<ViewGroup>(Resource.Id.floors_in_building_to_container);
            floorsInBuildingToValue     = view.FindViewById<TextView>(Resource.Id.floors_in_building_to_value);

            deliveryYearLabel           = view.FindViewById<TextView>(Resource.Id.delivery_year_label);
            deliveryYearContainer       = view.FindViewById<ViewGroup>(Resource.Id.delivery_year_container);
            deliveryYearRecycler        = view.FindViewById<CustomRecyclerView>(Resource.Id.delivery_year_recycler);

            // Parent view for the delivery-terms and keys-date groups found next.
            deliveryParamsContainer     = view.FindViewById<ViewGroup>(Resource.Id.delivery_params_container);
            
            deliveryTermsContainer      = view.FindViewById<ViewGroup>(Resource.Id.delivery_terms_container);
            deliveryTermsLabel          = view.FindViewById<TextView>(Resource.Id.delivery_terms_label);
            deliveryTermsNameLabel      = view.FindViewById<TextView>(Resource.Id.delivery_terms_name_label);

            keysDateContainer           = view.FindViewById<ViewGroup>(Resource.Id.keys_date_container);
            keysDateLabel               = view.FindViewById<TextView>(Resource.Id.keys_date_label);
            keysDateNameLabel           = view.FindViewById<TextView>(Resource.Id.keys_date_name_label);

            metroDistanceContainer      = view.FindViewById<ViewGroup>(Resource.Id.metro_distance_container);
            metroDistanceLabel          = view.FindViewById<TextView>(Resource.Id.metro_distance_label);
            metroDistanceTextView       = view.FindViewById<TextView>(Resource.Id.metro_distance_text_view);

            buildingDeveloperContainer  = view.FindViewById<ViewGroup>(Resource.Id.building_developer_container);
            buildingDeveloperLabel      = view.FindViewById<TextView>(Resource.Id.building_developer_label);
            buildingDeveloperRecycler   = view.FindViewById<CustomRecyclerView>(Resource.Id.building_developer_recycler);

            // The remaining lookups cover the additional filters; several of them, such as the
            // floor and finish recyclers, are stored but not set up or bound in this class.
            _additionalFiltersContainer = view.FindViewById<LinearLayout>(Resource.Id.additional_filters_container);
            moreFiltersLabel = view.FindViewById<TextView>(Resource.Id.more_filters_label);
            moreFiltersContainer = view.FindViewById<ViewGroup>(Resource.Id.more_filters_container);
            moreFiltersRecycler = view.FindViewById<CustomRecyclerView>(Resource.Id.more_filters_recycler);
            floorContainer = view.FindViewById<ViewGroup>(Resource.Id.floor_container);
            floorLabel = view.FindViewById<TextView>(Resource.Id.floor_label);
            floorRecycler = view.FindViewById<CustomRecyclerView>(Resource.Id.floor_recycler);
            floorTextView = view.FindViewById<TextView>(Resource.Id.floor_text_view);
            finishContainer = view.FindViewById<ViewGroup>(Resource.Id.finish_container);
            finishLabel = view.FindViewById<TextView>(Resource.Id.finish_label);
            finishTextView = view.FindViewById<TextView>(Resource.Id.finish_text_view);
            finishesRecycler = view.FindViewById<CustomRecyclerView>(Resource.Id.finish_recycler);
            ceilingHeightContainer = view.FindViewById<ViewGroup>(Resource.Id.ceiling_height_container);
            ceilingHeightLabel = view.FindViewById<TextView>(Resource.Id.ceiling_height_label);
            ceilingHeightTextView = view.FindViewById<TextView>(Resource.Id.ceiling_height_text_view);
            pereustupkaContainer = view.FindViewById<ViewGroup>(Resource.Id.pereustupka_container);
            pereustupkaLabel = view.FindViewById<TextView>(Resource.Id.pereustupka_label);
            pereustupkaTextView = view.FindViewById<TextView>(Resource.Id.pereustupka_text_view);
            locationContainer = view.FindViewById<ViewGroup>(Resource.Id.location_container);
            locationLabel = view.FindViewById<TextView>(Resource.Id.location_label);
            locationTextView = view.FindViewById<TextView>(Resource.Id.location_text_view);
            uniqueAdvancesContainer = view.FindViewById<ViewGroup>(Resource.Id.unique_advances_container);
            uniqueAdvancesLabel = view.FindViewById<TextView>(Resource.Id.unique_advances_label);
            uniqueAdvancesRecycler = view.FindViewById<CustomRecyclerView>(Resource.Id.unique_advances_recycler);
            statusesLabel = view.FindViewById<TextView>(Resource.Id.statuses_label);
            statusesContainer = view.FindViewById<ViewGroup>(Resource.Id.statuses_container);
            statusesValue = view.FindViewById<TextView>(Resource.Id.statuses_value);
            apartmentLabel = view.FindViewById<TextView>(Resource.Id.apartment_label);
            apartmentContainer = view.FindViewById<ViewGroup>(Resource.Id.apartment_container);
            apartmentValue = view.FindViewById<TextView>(Resource.Id.apartment_value);

            // SetupRecyclerView must run before ItemTemplateSelector is assigned and before
            // DoBind, because it creates the Adapter that DoBind binds ItemsSource on. The
            // selector maps the selected life-complex item view model to the removable chip view
            // holder and its shared layout.
            SetupRecyclerView(allLCRecycler);
            allLCRecycler.ItemTemplateSelector = new TemplateSelector()
                .AddElement<SearchFilterLifeComplexItemViewModel, SearchFilterRemovableItemViewHolder>(Resource.Layout.fragment_filter_selection_list_item_removable);

            // Same chip setup as above, with region items as the item view model type.
            SetupRecyclerView(districtRecycler);
            districtRecycler.ItemTemplateSelector = new TemplateSelector()
                .AddElement<SearchFilterRegionsItemViewModel, SearchFilterRemovableItemViewHolder>(Resource.Layout.fragment_filter_selection_list_item_removable);

            // Same chip setup for selected metro items.
            SetupRecyclerView(subwayRecycler);
            subwayRecycler.ItemTemplateSelector = new TemplateSelector()
                .AddElement<SearchFilterMetroItemViewModel, SearchFilterRemovableItemViewHolder>(Resource.Layout.fragment_filter_selection_list_item_removable);

            // Same chip setup for selected developer items.
            SetupRecyclerView(buildingDeveloperRecycler);
            buildingDeveloperRecycler.ItemTemplateSelector = new TemplateSelector()
                .AddElement<SearchFilterDeveloperItemViewModel, SearchFilterRemovableItemViewHolder>(Resource.Layout.fragment_filter_selection_list_item_removable);

            // Unique-advantage chips use the general TextIdItemViewModel as their item type while
            // keeping the same removable view holder and layout as the other four recyclers. Only
            // these five recyclers get an adapter in this method; any other recycler field needs a
            // SetupRecyclerView call before its Adapter can be bound.
            SetupRecyclerView(uniqueAdvancesRecycler);
            uniqueAdvancesRecycler.ItemTemplateSelector = new TemplateSelector()
                .AddElement<TextIdItemViewModel, SearchFilterRemovableItemViewHolder>(Resource.Layout.fragment_filter_selection_list_item_removable);
        }

        /// <summary>
        /// Builds a single binding set from this fragment to TViewModel, declares every binding,
        /// and activates them all with Apply at the end. It assumes DoOnViewCreated has already
        /// filled the fields and created the recycler adapters.
        /// </summary>
        protected override void DoBind()
        {
            base.DoBind();

            // Typing the set by the concrete generic fragment lets the later binding on this
            // fragment name its own property.
            var bindingSet = this.CreateBindingSet<BaseBuildingsFilterFragment<TViewModel>, TViewModel>();

            // Bindings without For use the widget's default MvvmCross target, which for a TextView
            // is its Text, so these captions show the view model's display strings.
            bindingSet.Bind(allLCLabel).To(vm => vm.AllLcString);
            bindingSet.Bind(districtLabel).To(vm => vm.DistrictString);
            bindingSet.Bind(subwayLabel).To(vm => vm.SubwayString);
            bindingSet.Bind(fullCostLabel).To(vm => vm.FullCostString);
            bindingSet.Bind(livingSpaceSizeLabel).To(vm => vm.LivingSpaceSizeString);
            bindingSet.Bind(floorsInBuildingToLabel).To(vm => vm.FloorsInBuildingString);
            // The query field's text is bound to the hint string itself, so the field displays
            // that string rather than any typed query.
            bindingSet.Bind(queryField).For(v => v.Text).To(vm => vm.SearchQueryHintString);

            // Tapping anywhere in the query container runs SearchFilterCommand.
            bindingSet.Bind(queryContainer).For(v => v.BindClick()).To(vm => vm.SearchFilterCommand).TwoWay();

            // The full-cost container only opens the price bottom sheet; the chosen price reaches
            // the screen through the separate PriceValue binding below.
            bindingSet.Bind(fullCostContainer)
                .For(v => v.BindClick())
                .To(vm => vm.ShowPriceBottomSheetCommand);

            bindingSet.Bind(fullCostValue).For(v => v.Text).To(vm => vm.PriceValue);

            // Life complexes follow the pattern shared by the chip filters: tapping the container
            // runs the selection command, the adapter lists the selected items as chips, and the
            // recycler's visibility follows AnySelectedLifeComplexes through BoolToGoneConverter.
            bindingSet.Bind(allLCContainer).For(v => v.BindClick()).To(vm => vm.SelectLifeComplexesCommand);
            bindingSet.Bind(allLCRecycler.Adapter).For(v => v.ItemsSource).To(vm => vm.LifeComplexesItemsCollection);
            bindingSet.Bind(allLCRecycler).For(v => v.Visibility).To(vm => vm.AnySelectedLifeComplexes).WithConversion(BoolToGoneConverter.Instance);

            // Metro uses the same container, chip list and visibility pattern, driven by
            // MetroItemsCollection and AnySelectedMetro.
            bindingSet.Bind(subwayContainer).For(v => v.BindClick()).To(vm => vm.SelectMetroCommand);
            bindingSet.Bind(subwayRecycler.Adapter).For(v => v.ItemsSource).To(vm => vm.MetroItemsCollection);
            bindingSet.Bind(subwayRecycler).For(v => v.Visibility).To(vm => vm.AnySelectedMetro).WithConversion(BoolToGoneConverter.Instance);

            // Regions follow the same pattern, keyed on RegionsItemsCollection and
            // AnySelectedRegions.
            bindingSet.Bind(districtContainer).For(v => v.BindClick()).To(vm => vm.SelectRegionsCommand);
            bindingSet.Bind(districtRecycler.Adapter).For(v => v.ItemsSource).To(vm => vm.RegionsItemsCollection);
            bindingSet.Bind(districtRecycler).For(v => v.Visibility).To(vm => vm.AnySelectedRegions).WithConversion(BoolToGoneConverter.Instance);

            // The map area has no chip list. Its container runs the select command, and the remove
            // button runs the clear command.
            bindingSet.Bind(mapAreaLabel).To(vm => vm.MapAreaString);
            bindingSet.Bind(mapAreaContainer).For(v => v.BindClick()).To(vm => vm.SelectMapAreaCommand);
            bindingSet.Bind(mapAreaRemoveImageButton).For(v => v.BindClick()).To(vm => vm.ClearMapAreaCommand);
            // The remove button and the map image are bound to the same IsMapAreaSelected flag,
            // one through the plain converter and one through the inverted one, so the two views
            // change visibility in opposite directions whenever the flag changes.
            bindingSet.Bind(mapAreaRemoveImageButton).For(v => v.Visibility).To(vm => vm.IsMapAreaSelected).WithConversion(BoolToGoneConverter.Instance);
            bindingSet.Bind(mapAreaImageView).For(v => v.Visibility).To(vm => vm.IsMapAreaSelected).WithConversion(BoolToGoneInvertedConverter.Instance);

            // As with price, the tap opens a bottom sheet, and the chosen area comes back through
            // AreaMetersValue.
            bindingSet.Bind(livingSpaceSizeContainer)
                .For(v => v.BindClick())
                .To(vm => vm.ShowAreaBottomSheetCommand);

            bindingSet.Bind(livingSpaceSizeValue).For(v => v.Text).To(vm => vm.AreaMetersValue);
            // The button caption comes from the view model, so the title can change as filters
            // change.
            bindingSet.Bind(showButton).For(v => v.Text).To(vm => vm.ShowResultsButtonTitle);

            bindingSet.Bind(showButton)
                .For(v => v.BindClick())
                .To(vm => vm.ShowResultsCommand);

            // Metro distance has a caption bound to MetroDistanceString and a value text bound to
            // MetroDistance by default Text binding; tapping the container runs
            // MetroDistanceCommand.
            bindingSet.Bind(metroDistanceLabel).To(vm => vm.MetroDistanceString);

            bindingSet.Bind(metroDistanceTextView).To(vm => vm.MetroDistance);

            bindingSet.Bind(metroDistanceContainer)
                .For(v => v.BindClick())
                .To(vm => vm.MetroDistanceCommand);

            // Developers reuse the chip-filter pattern: caption, selecting command on the
            // container, selected items as chips, and a recycler hidden through
            // BoolToGoneConverter according to AnySelectedDeveloper.
            bindingSet.Bind(buildingDeveloperLabel).To(vm => vm.DevelopersString);

            bindingSet.Bind(buildingDeveloperContainer).For(v => v.BindClick()).To(vm => vm.SelectDevelopersCommand);

            bindingSet.Bind(buildingDeveloperRecycler.Adapter).For(v => v.ItemsSource).To(vm => vm.DevelopersItemsCollection);

            bindingSet.Bind(buildingDeveloperRecycler).For(v => v.Visibility).To(vm => vm.AnySelectedDeveloper).WithConversion(BoolToGoneConverter.Instance);

            // Unique advantages follow the same chip pattern, with AnyUniqueAdvantagesSelected
            // controlling the recycler's visibility.
            bindingSet.Bind(uniqueAdvancesLabel).To(vm => vm.UniqueAdvantagesString);

            bindingSet.Bind(uniqueAdvancesContainer)
                .For(v => v.BindClick())
                .To(vm => vm.UniqueAdvantagesCommand);

            bindingSet.Bind(uniqueAdvancesRecycler.Adapter).For(v => v.ItemsSource).To(vm => vm.UniqueAdvantagesItemsCollection);

            bindingSet.Bind(uniqueAdvancesRecycler).For(v => v.Visibility).To(vm => vm.AnyUniqueAdvantagesSelected).WithConversion(BoolToGoneConverter.Instance);

            // The name label shows the chosen delivery terms, while the other label carries the
            // caption.
            bindingSet.Bind(deliveryTermsNameLabel).To(vm => vm.DeliveryTermsName);
            bindingSet.Bind(deliveryTermsLabel).To(vm => vm.TermsOfDeliveryString);

            bindingSet.Bind(deliveryTermsContainer)
                .For(v => v.BindClick())
                .To(vm => vm.SelectDeliveryTermsCommand);
            // Binds the fragment itself rather than a widget, so each change of the view model's
            // IsDeliveryTermsDefault calls this class's setter, which recolours the name label.
            // nameof keeps the target name tied to the property.
            bindingSet.Bind<BaseBuildingsFilterFragment<TViewModel>>(this).For(nameof(IsDeliveryTermsDefault))
                .To(vm => vm.IsDeliveryTermsDefault);
            
            // Statuses have a caption, a tap that runs SelectStatusesCommand, and a separate value
            // text bound to StatusesValue.
            bindingSet.Bind(statusesLabel)
                .To(vm => vm.StatusesString);

            bindingSet.Bind(statusesContainer)
                .For(v => v.BindClick())
                .To(vm => vm.SelectStatusesCommand);

            bindingSet.Bind(statusesValue)
                .For(v => v.Text)
                .To(vm => vm.StatusesValue);
            
            // The floors-in-building container runs its command on tap, and the result appears in
            // the value text bound next.
            bindingSet.Bind(floorsInBuildingToContainer)
                .For(v => v.BindClick())
                .To(vm => vm.FloorsInBuildingCommand);

            bindingSet.Bind(floorsInBuildingToValue)
                .For(v => v.Text)
                .To(vm => vm.FloorsInBuildingValue);
            
            // No declaration above takes effect until Apply is called, so it stays last.
            bindingSet.Apply();
        }

        /// <summary>
        /// Gives a recycler a bindable adapter built on this fragment's binding context, so chip
        /// view holders can bind their item view models, and a horizontal, non-reversed linear
        /// layout manager, which lays the chips out in one row. The cast throws if BindingContext
        /// is not an IMvxAndroidBindingContext, a null recycler fails on the Adapter assignment,
        /// and Context is null while the fragment is not attached.
        /// </summary>
        protected void SetupRecyclerView(MvxRecyclerView recyclerView)
        {
            recyclerView.Adapter = new RecycleViewBindableAdapter((IMvxAndroidBindingContext)BindingContext);
            recyclerView.SetLayoutManager(new LinearLayoutManager(Context, LinearLayoutManager.Horizontal, false));
        }

        /// <summary>
        /// Write-only property, set through the self-binding in DoBind. True gives the
        /// delivery-terms name the light grey Rgb(177, 182, 187), and false gives the red Rgb(252,
        /// 23, 51). It needs deliveryTermsNameLabel to be looked up already; a set before
        /// DoOnViewCreated would throw on the null label.
        /// </summary>
        public bool IsDeliveryTermsDefault
        {
            set
            {
                deliveryTermsNameLabel.SetTextColor(value ? Color.Rgb(177, 182, 187) : Color.Rgb(252, 23, 51));
            }
        }

        /// <summary>
        /// Passes the layout resource id to the base fragment. That layout must contain the ids
        /// looked up in DoOnViewCreated for the widgets that DoBind and SetupRecyclerView use.
        /// </summary>
        public BaseBuildingsFilterFragment(int resourceId) : base(resourceId)
        {
        }
    }
}
