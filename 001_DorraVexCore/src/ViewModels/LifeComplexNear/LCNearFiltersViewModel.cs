/*
 * Backs a filter screen for flats. It is opened with a FilterSettings value, mirrors it into
 * bindable properties and item collections, and returns its own FilterSettings instance when
 * ApplyFilter closes it. Prepare copies the incoming settings into the private _filterSettings and
 * fills the collections. Each later edit writes to both the bindable state and _filterSettings so
 * the two stay in step: price and area text, room counter clicks, the euro-type toggle, developer
 * and extra-filter picks from child screens, and delivery terms. The developer and more-filter
 * pickers receive the current items, and their results replace both the settings list and the
 * displayed collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Entity.Developers;
using DorraVex.Core.Data.Settings;
using DorraVex.Core.Extensions;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.ViewModels.MoreFilters;
using DorraVex.Core.ViewModels.Developers;
using DorraVex.Core.ViewModels.TermsOfDelivery;
using DorraVex.Core.ViewModels.SearchBuildings;
using DorraVex.Core.Commands;
using DorraVex.Core.Resources;

namespace DorraVex.Core.ViewModels.LifeComplexNear
{
    /// <summary>
    /// Implements IMvxViewModel&lt;FilterSettings, FilterSettings&gt;, so MvvmCross passes the
    /// input to Prepare and hands the value given to NavigationService.Close back to the awaiting
    /// caller.
    /// </summary>
    public class LCNearFiltersViewModel : BasePageModel, IMvxViewModel<FilterSettings, FilterSettings>
    {
        #region Properties members

        /// <summary>
        /// The settings object this screen edits and returns. It is created here instead of reusing
        /// Prepare's argument, so the caller's object is only read.
        /// </summary>
        private FilterSettings _filterSettings;
        private bool isEuroRoomTypesSelected;
        private string _maximumPrice;
        private string _areaMetersFrom;
        protected TermsOfDeliveryEntity _selectedTermsOfDelivery;

        public override string Title => AppStrings.Filters;
        public MvxObservableCollection<RoomCounterItemViewModel> RoomCountersItemsCollection { get; }
        public bool IsEuroRoomTypesSelected
        {
            get => isEuroRoomTypesSelected;
            // SetProperty runs OnIsEuroRoomTypesSelectedChanged only when the value actually
            // changes, so assigning the same value keeps the current room counter selection.
            set => SetProperty(ref isEuroRoomTypesSelected,
                value,
                OnIsEuroRoomTypesSelectedChanged,
                nameof(IsEuroRoomTypesSelected));
        }
        public string MaximumPrice
        {
            get
            {
                return _maximumPrice;
            }
            set
            {
                try
                {
                    SetProperty(ref _maximumPrice, value);
                    try
                    {
                        // TryParse leaves 0 on failure, so empty or non-numeric text such as "12a"
                        // stores PriceTo = 0, which Prepare later shows as an empty field.
                        int.TryParse(value, out var currentValue);
                        _filterSettings.PriceTo = currentValue;

                    }
                    catch (Exception ex)
                    {
                        Crashes.TrackError(ex);
                    }
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                }
            }
        }
        public string AreaMetersFrom
        {
            get
            {
                return _areaMetersFrom;
            }
            set
            {
                SetProperty(ref _areaMetersFrom, value);
                // Same rule as MaximumPrice: unparsable text, including the empty string from
                // ClearAreaMetersFromCommand, stores AreaFrom = 0.
                int.TryParse(value, out var currentValue);
                _filterSettings.AreaFrom = currentValue;
            }
        }
        /// <summary>
        /// The setter also raises DeliveryTermsName because that property is computed from this
        /// field. Prepare and Reset write the field directly and rely on RaiseAllPropertiesChanged
        /// instead.
        /// </summary>
        protected TermsOfDeliveryEntity SelectedTermsOfDelivery
        {
            get => _selectedTermsOfDelivery;
            set
            {
                SetProperty(ref _selectedTermsOfDelivery, value);
                RaisePropertyChanged(nameof(DeliveryTermsName));
            }
        }
        public string DeliveryTermsName => _selectedTermsOfDelivery?.Name ?? AppStrings.DoesntMetter;
        public MvxObservableCollection<SearchFilterDeveloperItemViewModel> DevelopersItemsCollection { get; }
        public IMvxCommand<SearchFilterDeveloperItemViewModel> DeleteDeveloperCommand { get; }
        /// <summary>
        /// Computed rather than stored, so each method that changes DevelopersItemsCollection
        /// raises it by hand; AnyMoreFilterSelected works the same way.
        /// </summary>
        public bool AnySelectedDeveloper => DevelopersItemsCollection.Any();
        public ISafeAsyncCommand SelectDevelopersCommand { get; }
        public MvxObservableCollection<SearchFilterMoreFilterItemViewModel> MoreFiltersItemsCollection { get; }
        public bool AnyMoreFilterSelected => MoreFiltersItemsCollection.Any();
        public IMvxCommand SwitchRoomTypesPresentationCommand { get; }
        public IMvxCommand ClearMaximumPriceCommand { get; }
        public IMvxCommand ClearAreaMetersFromCommand { get; }
        public ISafeAsyncCommand SelectDeliveryTermsCommand { get; }

        public ISafeAsyncCommand SelectMoreFiltersCommand { get; }
        public IMvxCommand<SearchFilterMoreFilterItemViewModel> DeleteMoreFilterCommand { get; }
        public ISafeAsyncCommand ApplyFilter { get; }
        public IMvxCommand ResetCommand { get; }
        #endregion
        #region IMvxViewModelResult implementation
        /// <summary>
        /// Part of MvvmCross's result contract; navigation uses it to deliver the value passed to
        /// Close to the caller awaiting this screen.
        /// </summary>
        public virtual TaskCompletionSource<object> CloseCompletionSource { get; set; }
        #endregion

        public LCNearFiltersViewModel()
        {
            // The lists are created up front so the Add, Remove, Clear and ReplaceWith calls below
            // can run before Prepare supplies any values.
            _filterSettings = new FilterSettings();
            _filterSettings.RoomCounters = new List<RoomCounter>();
            _filterSettings.Developers = new List<DeveloperEntity>();
            _filterSettings.MoreFiltersTypesFlats = new List<MoreFiltersType>();
            _filterSettings.PropertyType = PropertyType.Flat;

            RoomCountersItemsCollection = new MvxObservableCollection<RoomCounterItemViewModel>();

            DevelopersItemsCollection = new MvxObservableCollection<SearchFilterDeveloperItemViewModel>();

            MoreFiltersItemsCollection = new MvxObservableCollection<SearchFilterMoreFilterItemViewModel>();

            SwitchRoomTypesPresentationCommand = new MvxCommand(() => IsEuroRoomTypesSelected = !IsEuroRoomTypesSelected);
            ClearMaximumPriceCommand = new MvxCommand(() => MaximumPrice = string.Empty);
            ClearAreaMetersFromCommand = new MvxCommand(() => AreaMetersFrom = string.Empty);
            SelectDevelopersCommand = new SafeAsyncCommand(SelectDeveloperAsync);
            DeleteDeveloperCommand = new MvxCommand<SearchFilterDeveloperItemViewModel>(DeleteDeveloperItem);

            SelectDeliveryTermsCommand = new SafeAsyncCommand(SelectDeliveryTermsAsync);

            SelectMoreFiltersCommand = new SafeAsyncCommand(SelectMoreFiltersAsync);
            DeleteMoreFilterCommand = new MvxCommand<SearchFilterMoreFilterItemViewModel>(DeleteMoreFilterItem);

            ApplyFilter = new SafeAsyncCommand(ApplyFiltersAndClose);
            ResetCommand = new MvxCommand(Reset);
        }

        #region Custom Commands members

        /// <summary>
        /// Switching between euro and plain room types invalidates the room choice. Each item is
        /// flipped to the new type and unselected, and the matching list in _filterSettings is
        /// emptied to match.
        /// </summary>
        private void OnIsEuroRoomTypesSelectedChanged()
        {
            try
            {
                foreach (var item in RoomCountersItemsCollection)
                {
                    item.IsEuroType = IsEuroRoomTypesSelected;
                    item.IsSelected = false;
                }

                _filterSettings.IsFlatsEuroType = IsEuroRoomTypesSelected;
                _filterSettings.RoomCounters.Clear();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private async Task SelectDeveloperAsync()
        {
            // Current picks are passed to the picker already marked selected (the true flag), so
            // it opens with them checked.
            var presentingDevelopersCollection = DevelopersItemsCollection
                .Select(vm => new SelectableDeveloperItemViewModel(vm.Entity, true))
                .ToList();

            var selectedDevelopers = await NavigationService
                .Navigate<SelectDevelopersViewModel, List<SelectableDeveloperItemViewModel>, List<SelectableDeveloperItemViewModel>>(presentingDevelopersCollection);

            // The picker's result is the complete new selection, so it replaces, rather than
            // merges with, both the settings list and the displayed items.
            _filterSettings.Developers.ReplaceWith(selectedDevelopers.Select(vm => vm.Entity));

            var newCollection = selectedDevelopers.Select(vm => new SearchFilterDeveloperItemViewModel(vm.Entity, DeleteDeveloperCommand));

            DevelopersItemsCollection.Clear();
            DevelopersItemsCollection.AddRange(newCollection);

            RaisePropertyChanged(nameof(AnySelectedDeveloper));
        }

        /// <summary>
        /// Reached through DeleteDeveloperCommand, which each item holds. It removes the entity
        /// from the settings and the item from the display.
        /// </summary>
        private void DeleteDeveloperItem(SearchFilterDeveloperItemViewModel item)
        {
            _filterSettings.Developers.Remove(item.Entity);

            DevelopersItemsCollection.Remove(item);

            RaisePropertyChanged(nameof(AnySelectedDeveloper));
        }

        private async Task SelectDeliveryTermsAsync()
        {
            // The current term is passed in so the picker can show it. Whatever comes back becomes
            // the new setting, and the setter refreshes DeliveryTermsName.
            _filterSettings.TermsOfDelivery = await NavigationService
                .Navigate<TermsOfDeliveryViewModel, TermsOfDeliveryEntity, TermsOfDeliveryEntity>(SelectedTermsOfDelivery);

            SelectedTermsOfDelivery = _filterSettings.TermsOfDelivery;

            // ClearStatuses runs after each delivery-terms pick, whether or not the term changed.
            _filterSettings.ClearStatuses();
        }

        private async Task SelectMoreFiltersAsync()
        {
            var presentingMoreFiltersCollection = MoreFiltersItemsCollection
                .Select(vm => new SelectableMoreFilterItemViewModel(vm.MoreFiltersType, true))
                .ToList();

            // The picker receives the current picks marked selected, along with IsForParkings =
            // false.
            var selectedMoreFilters = await NavigationService
                .Navigate<SelectMoreFiltersViewModel, MoreFiltersNavigationArgs, List<SelectableMoreFilterItemViewModel>>(new MoreFiltersNavigationArgs() { SelectedItems = presentingMoreFiltersCollection, IsForParkings = false });

            MoreFiltersItemsCollection.Clear();

            _filterSettings.MoreFiltersTypes.ReplaceWith(selectedMoreFilters.Select(vm => vm.Entity));

            var newCollection = selectedMoreFilters.Select(vm => new SearchFilterMoreFilterItemViewModel(vm.Entity, DeleteMoreFilterCommand));

            MoreFiltersItemsCollection.AddRange(newCollection);

            await RaisePropertyChanged(nameof(AnyMoreFilterSelected));
        }

        private void DeleteMoreFilterItem(SearchFilterMoreFilterItemViewModel item)
        {
            _filterSettings.MoreFiltersTypes.Remove(item.MoreFiltersType);

            MoreFiltersItemsCollection.Remove(item);

            RaisePropertyChanged(nameof(AnyMoreFilterSelected));
        }

        private async Task ApplyFiltersAndClose()
        {
            // Returns _filterSettings, the screen's own object built up by the edits above, as the
            // navigation result.
            await NavigationService.Close(this, _filterSettings);
        }
        #endregion

        #region IMvxViewModel implementation

        public void Prepare(FilterSettings parameter)
        {
            // Room items must exist before the euro flag is applied and before the loop below
            // restores selections.
            ProduceRoomCounters();

            // Setting this can clear _filterSettings.RoomCounters through
            // OnIsEuroRoomTypesSelectedChanged. That is why the incoming room counters are copied
            // only further down.
            IsEuroRoomTypesSelected = parameter.IsFlatsEuroType;
            // Zero or less is shown as an empty field. For example, PriceTo = 5000000 becomes
            // "5000000", which the setter parses back into _filterSettings.PriceTo.
            MaximumPrice = parameter.PriceTo > 0 ? parameter.PriceTo.ToString() : string.Empty;
            AreaMetersFrom = parameter.AreaFrom > 0 ? parameter.AreaFrom.ToString() : string.Empty;

            // The null-conditional leaves developersItems null when the caller has no list, and
            // IsNotNullNorEmpty then skips the copy.
            var developersItems = parameter.Developers
                ?.Select(developer => new SearchFilterDeveloperItemViewModel(developer, DeleteDeveloperCommand))
                .ToArray();

            if (developersItems.IsNotNullNorEmpty())
            {
                DevelopersItemsCollection.AddRange(developersItems);
                // This copies the caller's entries into the screen's own list, so later adds and
                // removes in this screen do not act on the caller's list.
                _filterSettings.Developers.ReplaceWith(parameter.Developers);
            }

            var moreFiltersItems = parameter.MoreFiltersTypes
                ?.Select(filter => new SearchFilterMoreFilterItemViewModel(filter, DeleteMoreFilterCommand))
                .ToArray();

            if (moreFiltersItems.IsNotNullNorEmpty())
            {
                MoreFiltersItemsCollection.AddRange(moreFiltersItems);
                _filterSettings.MoreFiltersTypes.ReplaceWith(parameter.MoreFiltersTypes);
            }

            // Each item takes the current euro flag. Selection is restored only when the caller
            // sent room counters; otherwise it is left as is.
            foreach (var item in RoomCountersItemsCollection)
            {
                item.IsEuroType = IsEuroRoomTypesSelected;

                if (parameter.RoomCounters.IsNotNullNorEmpty())
                {
                    item.IsSelected = parameter.RoomCounters.Contains(item.RoomCounter);
                }
            }

            if (parameter.RoomCounters.IsNotNullNorEmpty())
            {
                _filterSettings.RoomCounters.ReplaceWith(parameter.RoomCounters);
            }

            // The field is written directly, bypassing the setter; RaiseAllPropertiesChanged at
            // the end refreshes DeliveryTermsName.
            if (parameter.TermsOfDelivery.IsNotNull())
            {
                _selectedTermsOfDelivery = parameter.TermsOfDelivery;
                _filterSettings.TermsOfDelivery = parameter.TermsOfDelivery;
            }

            // One blanket notification covers the properties set silently above and the computed
            // Any flags.
            RaiseAllPropertiesChanged();
        }
        #endregion
        #region Private helpers

        private void ProduceRoomCounters()
        {
            // Creates six items by casting 0 through 5 to RoomCounter, each wired to
            // RoomCounterItemClick.
            for (var roomCounter = 0; roomCounter < 6; roomCounter++)
            {
                var roomCounterItem = new RoomCounterItemViewModel((RoomCounter)roomCounter, IsEuroRoomTypesSelected, RoomCounterItemClick);

                RoomCountersItemsCollection.Add(roomCounterItem);
            }
        }

        private void RoomCounterItemClick(RoomCounterItemViewModel item)
        {
            // The membership check ignores calls from items no longer in the collection, such as
            // those discarded when Reset rebuilds it. IsSelected is read as the item's state after
            // the click: selected adds the counter to the settings, and unselected removes it.
            if (item is not null && RoomCountersItemsCollection.Contains(item))
            {
                if (item.IsSelected)
                {
                    _filterSettings.RoomCounters.Add(item.RoomCounter);
                }
                else
                {
                    _filterSettings.RoomCounters.Remove(item.RoomCounter);
                }
            }
        }

        private void Reset()
        {
            // Replaced first so the setters below write their zero values into the new object
            // rather than the old one.
            _filterSettings = new FilterSettings();

            MaximumPrice = string.Empty;
            AreaMetersFrom = string.Empty;

            MoreFiltersItemsCollection.Clear();
            DevelopersItemsCollection.Clear();
            DevelopersItemsCollection.AddRange(Array.Empty<SearchFilterDeveloperItemViewModel>());

            IsEuroRoomTypesSelected = false;
            // The items are rebuilt rather than unselected, so the new ones start from the euro
            // flag just set to false.
            RoomCountersItemsCollection.Clear();
            ProduceRoomCounters();

            // Written directly; the closing RaiseAllPropertiesChanged makes DeliveryTermsName fall
            // back to AppStrings.DoesntMetter.
            _selectedTermsOfDelivery = null;

            RaiseAllPropertiesChanged();
        }

        #endregion
    }
}
