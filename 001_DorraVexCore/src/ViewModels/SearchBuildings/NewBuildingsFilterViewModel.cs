/*
 * Keeps the new-buildings search filter in two forms: bindable properties for the screen, and the
 * shared FilterSettings object that is saved through PreferencesProvider. Most user actions follow
 * one path. A bottom sheet or a navigated screen returns a choice, and an Apply method checks it,
 * writes it into FilterSettings, saves, calls ClearStatuses and rebuilds the display text.
 * PrepareFilterSettings runs the other way and rebuilds the display state from saved settings. It
 * needs the room counters that Prepare creates through ProduceRoomCounters. Every property change
 * except the button title and Loading reaches UpdateSearchCount, which builds a request with
 * GetSearchFilter and asks the search manager for counts to label the results button.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Entity.Filter;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Data.Settings;
using DorraVex.Core.Extensions;
using DorraVex.Core.Helpers;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.Services.Dialogs;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.Messages;
using DorraVex.Core.ViewModels.MoreFilters;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.ViewModels.SearchBuildings.AdditionalFilters;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Microsoft.AppCenter.Crashes;

namespace DorraVex.Core.ViewModels.SearchBuildings
{
    /// <summary>
    /// View model зданий фильтра новостроек
    /// </summary>
    public class NewBuildingsFilterViewModel : BaseFilterViewModel
    {
        #region Fields
        
        /// <summary>
        /// Отписка от уведомлений переключения вкладки
        /// </summary>
        private MvxSubscriptionToken _tabChangedToken;
        
        /// <summary>
        /// Отписка виджета выбора ипотеки
        /// </summary>
        private MvxSubscriptionToken _mortgageSelectionFilterChangedToken;

        /// <summary>
        /// Источник токена в рамках фильтра новостроек
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        
        /// <summary>
        /// Выбранные значения доп фильтров из меню выбора
        /// </summary>
        private List<SearchFilterMoreFilterItemViewModel> _moreFiltersItemsCollection;
        
        /// <summary>
        /// Выбранные значения доп фильтров из меню выбора для паркингов
        /// </summary>
        private List<SearchFilterMoreFilterItemViewModel> _moreFiltersItemsCollectionParkings;
        
        /// <summary>
        /// Тип выбранной недвижимости
        /// </summary>
        private PropertyType _searchPropertyType;
        
        /// <summary>
        /// Флаг выбранного показа комнат фильтра
        /// true - если евро
        /// false - если раздельные
        /// </summary>
        private bool isEuroRoomTypesSelected;
        
        /// <summary>
        /// Проброс строки кнопки в нижней части
        /// </summary>
        private string _showResultsButtonTitle;
        
        /// <summary>
        /// Коллекция вариантов статусов от застройщика
        /// </summary>
        private IEnumerable<TextIdItemViewModel> _assignments;
        
        /// <summary>
        /// Выбранный статус от застройщика
        /// </summary>
        private string _pereustupkaValue;
        
        /// <summary>
        /// Коллекция вариантов для выбора относящихся к локации
        /// </summary>
        private IEnumerable<TextIdItemViewModel> _locations;

        /// <summary>
        /// Выбранное значение для локации
        /// </summary>
        private string _locationValue;
        
        /// <summary>
        /// Коллекция для отделки квартиры
        /// </summary>
        private List<FinishItemViewModel> _finishes;

        /// <summary>
        /// Выбранное поле по дефолту в параметра отделки
        /// </summary>
        private FinishItemViewModel _defaultFinish;
        
        /// <summary>
        /// Выбранный тип квартиры
        /// </summary>
        private string _apartmentsValue;
        
        /// <summary>
        /// Выбранная дата сдачи
        /// </summary>
        private KeysDateEntity _selectedKeysDate;

        /// <summary>
        /// Показатель желаемой высоты потолка
        /// </summary>
        private int _ceilingHeightMin;
        
        /// <summary>
        /// Минимально значение доп. фильтра "Высота потолков"
        /// </summary>
        private string _ceilingHeightValue;
        
        /// <summary>
        /// Максимальный этаж (доп. фильтр "Этажи")
        /// </summary>
        private int _floortMax;
        
        /// <summary>
        /// Минимальный этаж (доп. фильтр "Этажи")
        /// </summary>
        private int _floortMin;
        
        /// <summary>
        /// Хедер значения по этажам
        /// </summary>
        private string _floorValue;
        
        /// <summary>
        /// Минимальная цена за м²
        /// </summary>
        private int _areaMeterCostFrom;
        
        /// <summary>
        /// Максимальная цена за м²
        /// </summary>
        private int _areaMeterCostTo;
        
        /// <summary>
        /// Хедер значения цены за метр
        /// </summary>
        private string _areaMetersCostValue;
        
        /// <summary>
        /// Минимально значение для параметра "Кухня от"
        /// </summary>
        private int _KitchenAreaFrom;

        /// <summary>
        /// Максимально значение для параметра "Кухня до"
        /// </summary>
        private int _KitchenAreaTo;

        /// <summary>
        /// Хедер значения для кухни
        /// </summary>
        private string _KitchenAreaValue;

        /// <summary>
        /// Значение для ипотечного одобрения
        /// </summary>
        private string _mortgageSelectionValue = AppStrings.NoSpecified;

        #endregion

        #region Properties

        /// <summary>
        /// Месенджер
        /// </summary>
        private IMvxMessenger MvxMessenger => Mvx.IoCProvider.Resolve<IMvxMessenger>();
        
        /// <summary>
        /// Событие вызывает выход с кнопки "Показать" в нижней части фильтра
        /// </summary>
        public Action<bool> OnSetSearchButtonState { get; set; }
        
        /// <summary>
        /// Текст-подсказка диапазона площади
        /// </summary>
        public override string LivingSpaceSizeHint
        { 
            // The hint is chosen by SearchPropertyType. Flat and Parking have their own values,
            // and every other type, Storage included, falls to the default arm. The
            // SearchPropertyType setter raises a change for this property so the view reads it
            // again.
            get => SearchPropertyType switch
            {
                PropertyType.Flat => 18.ToString(),
                PropertyType.Parking => 13.ToString(),
                _ => 1.ToString()
            };
        }

        /// <summary>
        /// Текст-подсказка диапазаона цен
        /// </summary>
        public override string PriceHint
        { 
            // Chosen per property type like LivingSpaceSizeHint. Flat returns DefaultCostFlat as
            // it is, Parking formats DefaultCostParking, and any other type gets the fixed
            // fallback.
            get => SearchPropertyType switch
            {
                PropertyType.Flat => DefaultCostFlat,
                PropertyType.Parking => DefaultCostParking.ToString(),
                _ => 200.ToString()
            };
        }

        /// <summary>
        /// Показатель тип св-ва для фильтра
        /// </summary>
        public PropertyType SearchPropertyType
        {
            get { return _searchPropertyType; }
            set
            {
                // MoreFiltersItemsCollection is the visible list, and the two private lists cache
                // the flat and the parking selections. Switching type therefore shows the set that
                // belongs to that type. Every non-flat type, Storage included, is shown the
                // parking cache.
                if (value == PropertyType.Flat)
                {
                    // The swap is skipped while MoreFiltersItemsCollection is still null. The type
                    // is still stored and saved below.
                    if (MoreFiltersItemsCollection.IsNotNull())
                    {
                        // The contents are replaced while the collection instance stays the same,
                        // so the view keeps observing the same object.
                        MoreFiltersItemsCollection.Clear();
                        MoreFiltersItemsCollection.AddRange(_moreFiltersItemsCollection);
                    }
                }
                else
                {
                    if (MoreFiltersItemsCollection.IsNotNull())
                    {
                        MoreFiltersItemsCollection.Clear();
                        MoreFiltersItemsCollection.AddRange(_moreFiltersItemsCollectionParkings);
                    }
                }
                
                // The field is set after the swap but before the notifications, so
                // AnyMoreFilterSelected, PriceHint and LivingSpaceSizeHint are read with the new
                // type.
                _searchPropertyType = value;
                
                RaisePropertyChanged(() => AnyMoreFilterSelected);
                RaisePropertyChanged(() => PriceHint);
                RaisePropertyChanged(() => LivingSpaceSizeHint);

                // Persisting the type keeps FilterSettings.PropertyType, which GetSearchFilter
                // reads, in step with this property.
                if (FilterSettings.IsNotNull())
                {
                    FilterSettings.PropertyType = value;
                    PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType, false);
                }
                
                // UpdateSearchCount cancels any count request still running. When the
                // notifications above also reach FilterPropertyChanged, only the last request
                // started updates the button.
                UpdateSearchCount();
            }
        }

        public string MortgageSelectionString => AppStrings.MortgageSelection;

        /// <summary>
        /// Доп фильтр. Строка вопроса о том, одобрена ли ипотека
        /// </summary>
        public string MortgageSelectionValue
        {
            get { return _mortgageSelectionValue; }
            // IsMortgageSelectionDefault is raised only when SetProperty reports that the text
            // really changed.
            set { if(SetProperty(ref _mortgageSelectionValue, value)) RaisePropertyChanged(() => IsMortgageSelectionDefault); }
        }

        /// <summary>
        /// Доп фильтр. Одобрена ли ипотека?
        /// </summary>
        public bool IsMortgageSelectionDefault => MortgageSelectionValue == AppStrings.NoSpecified;

        /// <summary>
        /// Коллекция кол-во комнат
        /// </summary>
        public MvxObservableCollection<RoomCounterItemViewModel> RoomCountersItemsCollection { get; }

        /// <summary>
        /// Показатель евро или раздельные типы комнат
        /// </summary>
        public bool IsEuroRoomTypesSelected
        {
            get { return isEuroRoomTypesSelected; }
            set
            {
                // SetProperty runs OnIsEuroRoomTypesSelectedChanged only when the value changes,
                // and that handler deselects every room counter and saves. PrepareFilterSettings
                // writes the backing field directly to avoid this.
                SetProperty(ref isEuroRoomTypesSelected, value,
                    OnIsEuroRoomTypesSelectedChanged);
            }
        }
        
        /// <summary> 
        /// Заголовок кнопки применения фильтров
        /// </summary>
        public override string ShowResultsButtonTitle
        {
            get { return _showResultsButtonTitle; }
            // UpdateSearchCount writes this title often. FilterPropertyChanged ignores this
            // property, so those writes do not start yet another count.
            protected set { SetProperty(ref _showResultsButtonTitle, value); }
        }
        
        /// <summary>
        /// Значение по дефолту для выбранного варианта от застройщика
        /// </summary>
        public string PereustupkaValue
        {
            get { return _pereustupkaValue; }
            set
            {
                SetProperty(ref _pereustupkaValue, value);
                // IsPereustupkaDefault is derived from this text, so it is raised on every set,
                // even when SetProperty found no change.
                RaisePropertyChanged(() => IsPereustupkaDefault);
            }
        }
        
        /// <summary>
        /// Значение для пункта "Статус от застройщика" = "Не важно"
        /// </summary>
        public bool IsPereustupkaDefault => PereustupkaValue == AppStrings.DoesntMetter;

        /// <summary>
        /// Выбранное значение для "Локации"
        /// </summary>
        public string LocationValue
        {
            get => _locationValue;
            set
            {
                SetProperty(ref _locationValue, value);
                // IsLocationDefault compares this text with AppStrings.DoesntMetter, so it is
                // raised after every set.
                RaisePropertyChanged(() => IsLocationDefault);
            }
        }
        
        /// <summary>
        /// Значение для пункта "Локация" = "Не важно"
        /// </summary>
        public bool IsLocationDefault => LocationValue == AppStrings.DoesntMetter;

        /// <summary>
        /// Проверка на то, выбрано ли хоть одно значение в отделке
        /// </summary>
        public bool AnyFinishesSelected => FinishesItemsCollection.Any();

        /// <summary>
        /// Доп фильтр. Коллекция выбранный оформлений
        /// </summary>
        public MvxObservableCollection<TextIdItemViewModel> FinishesItemsCollection { get; }
        
        /// <summary>
        /// Выбранный тип квартиры
        /// </summary>
        public string ApartmentsValue
        {
            get => _apartmentsValue;
            set 
            {
                SetProperty(ref _apartmentsValue, value);
                // The same pattern as the other single-choice filters: the default flag is
                // refreshed each time the text is assigned.
                RaisePropertyChanged(() => IsApartmentDefault);
            }
        }

        /// <summary>
        /// Значение для пункта "Не важно"
        /// </summary>
        public bool IsApartmentDefault => ApartmentsValue == AppStrings.DoesntMetter;

        
        /// <summary>
        /// Дата сдачи
        /// </summary>
        private KeysDateEntity SelectedKeysDate
        {
            get => _selectedKeysDate;
            set
            {
                // KeysDateName and IsKeysDateDefault both derive from this entity. A null date
                // shows AppStrings.DoesntMetter and counts as default.
                SetProperty(ref _selectedKeysDate, value);
                RaisePropertyChanged(() => KeysDateName);
                RaisePropertyChanged(() => IsKeysDateDefault);
            }
        }

        /// <summary>
        /// Доп фильтр. Текст даты сдачи
        /// </summary>
        public string KeysDateName => SelectedKeysDate?.Name ?? AppStrings.DoesntMetter;

        /// <summary>
        /// Доп фильтр. Флаг на вывод всех сдач
        /// </summary>
        public bool IsKeysDateDefault => SelectedKeysDate?.IsDefault ?? true;

        /// <summary>
        /// Минимально значение доп. фильтра "Высота потолков"
        /// </summary>
        public string CeilingHeightValue
        {
            get => _ceilingHeightValue;
            set
            {
                // IsCeilingHeightDefault is true only while this text equals
                // AppStrings.DoesntMetter, so it is raised after every assignment.
                SetProperty(ref _ceilingHeightValue, value);
                RaisePropertyChanged(() => IsCeilingHeightDefault);
            }
        }

        /// <summary>
        /// Доп. фильтр высоты потолков. Подходит ли не важно?
        /// </summary>
        public bool IsCeilingHeightDefault => CeilingHeightValue == AppStrings.DoesntMetter;

        /// <summary>
        /// Доп. фильтр этажей. Текст для заголовка элемента
        /// </summary>
        public string FloorValue
        {
            get => _floorValue;
            // This is only the range text. AnyFloorFilterSelected looks only at the label items in
            // FloorFilterItemsCollection and ignores the from/to range.
            set => SetProperty(ref _floorValue, value);
        }

        /// <summary>
        /// Доп. фильтр этажей. Выбрано ли хоть значение в фильтре этажей
        /// </summary>
        public bool AnyFloorFilterSelected => FloorFilterItemsCollection.Any();

        /// <summary>
        /// Коллекция вариантов этажей
        /// </summary>
        public MvxObservableCollection<SingleTextItemViewModel> FloorFilterItemsCollection { get; }

        /// <summary>
        /// Хедер для выбранных значений по цене за метр RangeBubbles
        /// </summary>
        public string AreaMeterCostValue
        {
            get => _areaMetersCostValue;
            // The text is built by SetAreaMeterCost and already carries its currency word.
            // Assigning it raises PropertyChanged, which starts a recount.
            set => SetProperty(ref _areaMetersCostValue, value);
        }
        
        /// <summary>
        /// Хедер для выбранного значения по кухня
        /// </summary>
        public string KitchenAreaValue
        {
            get => _KitchenAreaValue;
            // A non-empty value gets a space and AppStrings.AreaString appended, and an empty or
            // null value is stored as empty. SetKitchenArea(8, 15) passes "от 8 до 15", so the
            // stored header is that text followed by the unit.
            set => SetProperty(ref _KitchenAreaValue, value.IsNotNullNorEmpty()
                ? $"{value} {AppStrings.AreaString}"
                : string.Empty);
        }

        /// <summary>
        /// Заголовок фильтра количества комнат
        /// </summary>
        public string RoomCountersCollectionTitle => AppStrings.AmountOfRoomsString;

        /// <summary>
        /// Тип здания для фильтра
        /// </summary>
        protected override BuildingType SearchBuildingType => BuildingType.New;
        
        #endregion

        #region Commands

        /// <summary>
        /// Выбор Военной Ипотеки
        /// </summary>
        public IMvxCommand SelectMilitaryMortgageCommand { get; }
        
        /// <summary>
        /// Выбор Субсидии
        /// </summary>
        public IMvxCommand SelectSubsidiesCommand { get; }
        
        /// <summary>
        /// Выбор Ипотечного одобрения
        /// </summary>
        public ISafeAsyncCommand SelectMortgageSelectionCommand { get; }

        /// <summary>
        /// Смена варианта комнат
        /// </summary>
        public IMvxCommand SwitchRoomTypesPresentationCommand { get; }
        
        /// <summary>
        /// Команда на переход к фильтру с дополнительными опциями
        /// </summary>
        public ISafeAsyncCommand SelectMoreFiltersCommand { get; }
        
        /// <summary>
        /// Доп фильтр. Команда на выбор статуса от застройщика
        /// </summary>
        public IMvxAsyncCommand PereustupkaCommand { get; }
        
        /// <summary>
        /// Доп фильтр. Команда на переход к локации
        /// </summary>
        public IMvxAsyncCommand LocationCommand { get; }
        
        /// <summary>
        /// Доп фильтр. Команда на выбор срока сдачи
        /// </summary>
        public ISafeAsyncCommand SelectKeysDateCommand { get; }
        
        /// <summary>
        /// Доп фильтр. Показ Range Bubbles по цене за метр
        /// </summary>
        public IMvxCommand ShowAreaMeterCostBottomSheetCommand { get; }
        
        /// <summary>
        /// Доп фильтр. Показ Range Bubbles по площади кухни
        /// </summary>
        public IMvxCommand ShowKitchenAreaBottomSheetCommand { get; }
        
        /// <summary>
        /// Доп фильтр. Команда на переход к фильтру отделки
        /// </summary>
        public IMvxAsyncCommand FinishCommand { get; }
        
        /// <summary>
        /// Доп фильтр. Удаляет вариант отделки
        /// </summary>
        public IMvxCommand<TextIdItemViewModel> DeleteFinishCommand { get; }
        
        /// <summary>
        /// Доп фильтр. Команда на выбор высоты потолков
        /// </summary>
        public IMvxCommand CeilingHeightCommand { get; }
        
        /// <summary>
        /// Доп фильтр. Команда на переход к фильтру типов квартир
        /// </summary>
        public ISafeAsyncCommand SelectApartmentCommand { get; }
        
        /// <summary>
        /// Доп фильтр. Команда на выбор этажности
        /// </summary>
        public IMvxCommand FloorCommand { get; }
        
        /// <summary>
        /// Доп фильтр. Команда для удаления выбранного пункта фильтра этажей
        /// </summary>
        public IMvxCommand<SingleTextItemViewModel> DeleteFloorFilterCommand { get; }
        
        #endregion

        #region Constructor
        
        public NewBuildingsFilterViewModel(ISearchObjectsManager searchObjectsManager) : base(searchObjectsManager)
        {
            // Both collections are created here because PrepareFilterSettings and GetSearchFilter
            // read them. ProduceRoomCounters fills the room collection later, in Prepare.
            RoomCountersItemsCollection = new MvxObservableCollection<RoomCounterItemViewModel>();
            FloorFilterItemsCollection = new MvxObservableCollection<SingleTextItemViewModel>();
            
            SelectMortgageSelectionCommand = new SafeAsyncCommand(SelectMortgageSelectionAsync);
            // Toggling reports an analytics event first and then flips IsEuroRoomTypesSelected,
            // whose change handler resets every room selection.
            SwitchRoomTypesPresentationCommand =
                new MvxCommand(() =>
                {
                    Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_main_btn_type_Euro");
                    IsEuroRoomTypesSelected = !IsEuroRoomTypesSelected;
                });
            SelectMoreFiltersCommand = new SafeAsyncCommand(SelectMoreFiltersAsync);

            DeleteFloorFilterCommand =
                new MvxCommand<SingleTextItemViewModel>(DeleteFloorFilterItem);
            
            PereustupkaCommand = new MvxAsyncCommand(ShowPereustupkaFilterAsync);
            LocationCommand = new MvxAsyncCommand(ShowLocationFilterAsync);
            SelectKeysDateCommand = new SafeAsyncCommand(SelectKeysDateAsync);
            FinishCommand = new MvxAsyncCommand(ShowFinishingsFilter);
            DeleteFinishCommand = new MvxCommand<TextIdItemViewModel>(DeleteFinishesItem);
            // FinishesItemsCollection exists from construction, so AnyFinishesSelected can be read
            // before any settings are loaded.
            FinishesItemsCollection = new MvxObservableCollection<TextIdItemViewModel>();
            ShowAreaMeterCostBottomSheetCommand = new MvxCommand(ShowAreaMeterCostBottomSheet);
            ShowKitchenAreaBottomSheetCommand = new MvxCommand(ShowKitchenAreaBottomSheet);
            CeilingHeightCommand = new MvxCommand(ShowCeilingHeightFilter);
            FloorCommand = new MvxCommand(ShowFloorFilter);
            SelectApartmentCommand = new SafeAsyncCommand(ShowApartmentFilterAsync);
            
            // Both caches start empty. PrepareFilterSettings rebuilds them from saved settings,
            // and the SearchPropertyType setter copies one of them into
            // MoreFiltersItemsCollection.
            _moreFiltersItemsCollection = new List<SearchFilterMoreFilterItemViewModel>();
            _moreFiltersItemsCollectionParkings = new List<SearchFilterMoreFilterItemViewModel>();
            
            // From here on, each change notification from this view model, except those excluded
            // in FilterPropertyChanged, starts a count request.
            PropertyChanged += FilterPropertyChanged;

            ShowResultsButtonTitle = AppStrings.ShowString;
            
            IsTabActive = true;
            
            // The token is kept in a field because the MvvmCross messenger keeps a subscription
            // only while its token is referenced.
            _tabChangedToken = Mvx.IoCProvider.Resolve<IMvxMessenger>()
                .Subscribe<FilterTabChangedMessage>(TabChanged);
        }

        /// <summary>
        /// Loading and ShowResultsButtonTitle are excluded because UpdateSearchCount writes both of
        /// them. Treating them like the other properties would start a new count from inside each
        /// count, without end.
        /// </summary>
        private void FilterPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ShowResultsButtonTitle):
                case nameof(Loading):
                    break;
                default:
                    UpdateSearchCount();
                    break;
            }
        }

        #endregion

        #region Lifecycle

        public override void Prepare()
        {
            base.Prepare();
            // The six room counter view models must exist before PrepareFilterSettings marks which
            // of them are selected.
            ProduceRoomCounters();
            var settings = FilterSettings;
            // Statuses are read from the saved settings for BuildingType.New. When none are saved,
            // the seven listed status types become the default selection.
            settings.StatusesTypes = PreferencesProvider.GetFilterSettings(BuildingType.New).StatusesTypes ?? new List<StatusType>
            {
                StatusType.Active,
                StatusType.Packet,
                StatusType.UstupkaInvestora,
                StatusType.Aktsiya,
                StatusType.Pereustupka,
                StatusType.UstupkaUrlitsa,
                StatusType.Tochka
            };
        }
        
        public override void PrepareFilterSettings(FilterSettings settings)
        {
            base.PrepareFilterSettings(settings);
            
            // The backing field is written directly so OnIsEuroRoomTypesSelectedChanged does not
            // run. That handler would clear and save the room counters this method is restoring.
            // The change is then announced by hand so the view updates.
            isEuroRoomTypesSelected = FilterSettings.IsFlatsEuroType;
            RaisePropertyChanged(() => IsEuroRoomTypesSelected);

            // A null RoomCounters list becomes an empty list, so the Contains check below has a
            // list to search.
            settings.RoomCounters ??= new List<RoomCounter>();
            // Each counter takes the current Euro mode and is selected only when its RoomCounter
            // value appears in the saved list.
            foreach (RoomCounterItemViewModel roomCounterViewModel in RoomCountersItemsCollection)
            {
                roomCounterViewModel.IsEuroType = IsEuroRoomTypesSelected;
                roomCounterViewModel.IsSelected = settings.RoomCounters.Contains(roomCounterViewModel.RoomCounter);
            }

            // The flat and parking caches are each rebuilt from their own saved list, and a
            // missing or empty list gives an empty cache. Neither cache is shown until
            // SearchPropertyType is assigned at the end of this method.
            _moreFiltersItemsCollection = settings.MoreFiltersTypesFlats.IsNotNullNorEmpty()
                ? settings.MoreFiltersTypesFlats.Select(vm => new SearchFilterMoreFilterItemViewModel(vm, DeleteMoreFilterCommand)).ToList()
                : new List<SearchFilterMoreFilterItemViewModel>();

            _moreFiltersItemsCollectionParkings = settings.MoreFiltersTypesParkings.IsNotNullNorEmpty()
                ? settings.MoreFiltersTypesParkings.Select(vm => new SearchFilterMoreFilterItemViewModel(vm, DeleteMoreFilterCommand)).ToList()
                : new List<SearchFilterMoreFilterItemViewModel>();

            // The mortgage text is restored only when the current type is Flat. Any saved
            // selection that is not null or default shows AppStrings.Specified.
            if (_searchPropertyType == PropertyType.Flat)
            {
                MortgageSelectionValue = settings.MortgageSelection.IsNullOrDefault() 
                    ? AppStrings.NoSpecified 
                    : AppStrings.Specified;
            }
            
            // Saved finishes become deletable items. With none saved, the collection is cleared so
            // entries from an earlier state do not remain.
            if (settings.Finishes.IsNotNullNorEmpty())
            {
                FinishesItemsCollection.ReplaceWith(settings.Finishes.Select(item => new FinishItemViewModel(item, DeleteFinishCommand)));
            }
            else
            {
                FinishesItemsCollection.Clear();
            }
            
            // Each single-choice filter falls back to AppStrings.DoesntMetter when nothing was
            // saved. For the assignment status the text shown is the second tuple element, the
            // label.
            PereustupkaValue = settings.Pereustupka.IsNotNull() ? settings.Pereustupka.Item2 : AppStrings.DoesntMetter;
            LocationValue = settings.Location?.Name ?? AppStrings.DoesntMetter;
            ApartmentsValue = settings.Apartments?.Value ?? AppStrings.DoesntMetter;
            CeilingHeightValue = AppStrings.DoesntMetter;
            
            // Ceiling height is stored in hundredths of a metre. For example, 270 becomes 2.7 and
            // is formatted with the Russian culture as "2,7" inside FromSomeMetersTemplate. A zero
            // keeps the "doesn't matter" text.
            if (settings.CeilingHeightFrom != 0)
            {
                string string2m = (settings.CeilingHeightFrom / 100f)
                    .ToString(new CultureInfo("ru-Ru"));
                CeilingHeightValue = string.Format(AppStrings.FromSomeMetersTemplate, string2m);
            }

            FloorValue = string.Empty;

            // The floor bounds are appended to one string. FloorFrom 3 and FloorTo 9 give "от 3 до
            // 9", while only FloorFrom 3 gives "от 3 " with a trailing space. A zero bound leaves
            // the matching cached field unchanged.
            if (settings.FloorFrom != 0)
            {
                FloorValue += $"от {settings.FloorFrom} ";
                _floortMin = settings.FloorFrom;
            }

            if (settings.FloorTo != 0)
            {
                FloorValue += $"до {settings.FloorTo}";
                _floortMax = settings.FloorTo;
            }
            
            // Floor label items are replaced only when saved labels exist. Otherwise the
            // collection keeps whatever it already held.
            if (settings.FloorFilters.IsNotNullNorEmpty())
            {
                FloorFilterItemsCollection.ReplaceWith(settings.FloorFilters.Select(item => new SingleTextItemViewModel(item, DeleteFloorFilterCommand)));
            }
            
            // These helpers set both the cached bounds that preselect the bottom sheets and the
            // header texts.
            SetAreaMeterCost(settings.AreaMeterCostFrom, settings.AreaMeterCostTo);
            SetKitchenArea(settings.KitchenAreaFrom, settings.KitchenAreaTo);

            // Assigning the property its own value runs the setter again. The setter copies the
            // freshly rebuilt cache for the current type into MoreFiltersItemsCollection, saves
            // the type and recounts.
            SearchPropertyType = _searchPropertyType;
            // The keys date is restored last, and a null date shows the default text.
            SelectedKeysDate = settings.KeysDate;
        }

        protected override void ClearFilters(ClearFiltersMessage message)
        {
            // Only a clear message for tab index 0, this filter's tab, is handled. Messages for
            // other tabs return without touching any state.
            if(message.TabIndex != 0) return;
            
            // The text values, cached bounds and label collections of this view model are reset
            // first, and base.ClearFilters runs last.
            PereustupkaValue = string.Empty;
            LocationValue = string.Empty;
            _ceilingHeightMin = 0;
            CeilingHeightValue = string.Empty;
            FloorValue = string.Empty;
            _floortMin = _floortMax = 0;
            FloorFilterItemsCollection.Clear();
            FinishesItemsCollection.Clear();
            _areaMeterCostFrom = 0;
            _areaMeterCostTo = 0;
            AreaMeterCostValue = string.Empty;
            _KitchenAreaFrom = 0;
            _KitchenAreaTo = 0;
            KitchenAreaValue = string.Empty;
            
            SelectedKeysDate = null;
            
            base.ClearFilters(message);
        }

        #endregion
        

        protected override SearchObjectsEntity GetSearchFilter()
        {
            try
            {
                // With no settings an empty entity is returned, so a count request still receives
                // a filter object.
                if (FilterSettings.IsNull())
                    return new SearchObjectsEntity();
                
                // The Statuses list below is built from FilterSettings.StatusesTypes as it stands
                // after this call. If it is still null, an empty list is sent.
                if (FilterSettings.StatusesTypes.IsNull())
                    ClearStatuses();

                // Each id and type collection that is null or empty is sent as an empty list. Room
                // counters contribute only the selected entries.
                var filter = new SearchObjectsEntity
                {
                    CityId = SelectedCityId ?? 0,
                    IsEuroFlats = IsEuroRoomTypesSelected,
                    DevelopersIds = DevelopersItemsCollection.IsNotNullNorEmpty() ? 
                        DevelopersItemsCollection.Select(d => d.Entity.Id) : new List<int>(),
                    FlatRooms = RoomCountersItemsCollection.IsNotNullNorEmpty() ?
                        RoomCountersItemsCollection
                            .Where(room => room.IsSelected)
                            .Select(roomCounterItemViewModel => roomCounterItemViewModel.RoomCounter) : new List<RoomCounter>(),
                    MoreFilters = MoreFiltersItemsCollection.IsNotNullNorEmpty() ?
                        MoreFiltersItemsCollection
                            .Select(item => item.MoreFiltersType) : new List<MoreFiltersType>(),
                    SelectedMapArea = MapAreaEntity,
                    RegionsIds = RegionsItemsCollection.IsNotNullNorEmpty() ?
                        RegionsItemsCollection.Select(x => x.Entity.Id) : new List<int>(),
                    LifeComplexesIds = LifeComplexesItemsCollection.IsNotNullNorEmpty() ?
                        LifeComplexesItemsCollection.Select(x => x.Entity.Id) : new List<int>(),
                    MetroStationsIds = MetroItemsCollection.IsNotNullNorEmpty() ?
                        MetroItemsCollection.Select(x => x.Entity.Id) : new List<int>(),
                    BuildingDeliveryDate = selectedTermsOfDelivery.IsNotNull() ? selectedTermsOfDelivery.Id : string.Empty,
                    BuildingType = BuildingType.New,
                    Statuses = FilterSettings is { StatusesTypes: { } } ? 
                        FilterSettings.StatusesTypes.Select(type => type.ToIntId()).ToList()
                        : new List<int>(),
                    PropertyType = FilterSettings is { } ? FilterSettings.PropertyType : PropertyType.Flat
                };
                
                var mortgage = FilterSettings?.MortgageSelection;

                // The mortgage, assignment, location, finish, ceiling, floor-range, kitchen,
                // price-per-metre, keys-date and unique-advantage criteria are added only when the
                // saved type is Flat. Parking and storage requests carry none of them.
                if (FilterSettings.PropertyType == PropertyType.Flat)
                {
                    // Mortgage fields are copied only for a selection that is neither null nor
                    // default, and HasMortgageSelection marks that they are filled.
                    if (!mortgage.IsNullOrDefault())
                    {
                        filter.HasMortgageSelection = true;
                        filter.InitialPayment = mortgage.InitialPayment;
                        filter.MonthlyPayment = mortgage.MonthlyPayment;
                        filter.CreditTerm = mortgage.CreditTerm;
                        filter.Rate = mortgage.Rate;
                        filter.Banks = mortgage.Banks;
                        filter.MortgageType = mortgage.MortgageTypes;
                    }
                    filter.FloorsInBuildingTo = FilterSettings.FloorsInBuildingTo;
                    // Only the tuple's first element, the id, is sent. The second element is
                    // display text.
                    filter.Pereustupka = FilterSettings.Pereustupka != null
                        ? FilterSettings.Pereustupka.Item1 : null;
                    filter.Location = FilterSettings.Location?.Id;
                    // Finish ids are sent as strings. No finishes gives null here rather than an
                    // empty list.
                    filter.Finishes = FilterSettings.Finishes.IsNotNullNorEmpty() ?
                        FilterSettings.Finishes.Select(f => f.Id.ToString()): null;
                    filter.CeilingHeightFrom = FilterSettings?.CeilingHeightFrom ?? 0;
                    filter.FlatFloorTo = FilterSettings?.FloorTo ?? 0;
                    filter.FlatFloorFrom = FilterSettings?.FloorFrom ?? 0;
                    filter.UniqueAdvantages = UniqueAdvantagesItemsCollection.IsNotNullNorEmpty() ?
                        UniqueAdvantagesItemsCollection.Select(item => item.Id).ToList() : new List<string>();
                    filter.AreaMeterCostTo = FilterSettings.AreaMeterCostTo;
                    filter.AreaMeterCostFrom = FilterSettings.AreaMeterCostFrom;
                    filter.KitchenAreaTo = FilterSettings.KitchenAreaTo;
                    filter.KitchenAreaFrom = FilterSettings.KitchenAreaFrom;
                    filter.KeysDate = FilterSettings.KeysDate?.Id;
                }

                // Metro distance and movement type are sent whenever the saved movement type is
                // anything other than the empty string.
                if (FilterSettings.MetroMovementType != string.Empty)
                {
                    filter.MetroDistance = FilterSettings.MetroDistance.ToString();
                    filter.MetroMovementType = FilterSettings.MetroMovementType;
                }
                
                filter.FlatCostTo = FilterSettings.PriceTo;
                filter.FlatCostFrom = FilterSettings.PriceFrom;
                filter.FlatAreaAllFrom = FilterSettings.AreaFrom;
                filter.FlatAreaAllTo = FilterSettings.AreaTo;
                filter.FloorsInBuildingTo = FilterSettings.FloorsInBuildingTo;
                // The floor labels are matched by their exact Russian text, the same strings that
                // ApplyFloorFilter stores and ShowFloorFilter checks. Changing one of these texts
                // means changing every one of those places.
                if (FilterSettings.FloorFilters.IsNotNullNorEmpty())
                {
                    filter.FlatFloorNotFirst = FilterSettings.FloorFilters.Any(item => item == "Не первый");
                    filter.FlatFloorNotLast = FilterSettings.FloorFilters.Any(item => item == "Не последний");
                    filter.FlatFloorOnlyLast = FilterSettings.FloorFilters.Any(item => item == "Только последний");
                }
                // A null apartment selection and the one whose key is "1" both leave Apartments
                // unset in the request.
                if (FilterSettings.Apartments != null && FilterSettings.Apartments.Key != "1")
                {
                filter.Apartments = FilterSettings.Apartments.Key;
                }
                
                return filter;
            }
            catch (Exception)
            {
                // Any exception while building the filter returns an empty entity instead of
                // reaching UpdateSearchCount.
                return new SearchObjectsEntity();
            }
        }

        protected override void OnStatusesSelected(List<Statuses.StatusItemViewModel> selectedStatuses)
        {
            // A missing assignment counts as "1", the same id written with the "Неважно" label
            // further down. In that case the statuses go straight to the base class.
            var assignment = FilterSettings?.Pereustupka?.Item1 ?? "1";
            if (assignment == "1")
            {
                base.OnStatusesSelected(selectedStatuses);
                return;
            }

            var selectedStatusesEntities = selectedStatuses.Select(vm => vm.Entity).ToArray();
            
            // Both guarded cases test exact counts and members. For example, under "3" a selection
            // holding only UstupkaInvestora matches and forwards an empty list, leaving the
            // assignment choice as it is.
            switch (assignment)
            {
                // Перепродажа - отменяем любые выбранные статусы, кроме "Перепродажи"
                case "2" when selectedStatusesEntities.Length == 6 && !selectedStatusesEntities.Contains(StatusType.UstupkaInvestora) &&
                    !selectedStatusesEntities.Contains(StatusType.Bron):
                // Только от девелопера - отменяем любые выбранные статусы, кроме "Только от застройщика"
                case "3" when selectedStatusesEntities.Length == 1 && selectedStatusesEntities.First() == StatusType.UstupkaInvestora:
                    base.OnStatusesSelected(new List<Statuses.StatusItemViewModel>());
                    return;
            }
            
            // Any other combination resets the assignment to "1" with the label "Неважно" and
            // saves, and only then applies the statuses as chosen.
            FilterSettings.Pereustupka = new Tuple<string, string>("1", "Неважно");
            PereustupkaValue = "Неважно";
            PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType, true);
            
            base.OnStatusesSelected(selectedStatuses);
        }

        /// <summary>
        /// The sheet opens with the cached bounds and hands its result to ApplyAreaMeterCostFilter.
        /// </summary>
        private void ShowAreaMeterCostBottomSheet()
        {
            Mvx.IoCProvider.Resolve<IBottomSheetService>().ShowAreaMeterCostFilterBottomSheet(ApplyAreaMeterCostFilter, _areaMeterCostFrom, _areaMeterCostTo);
        }

        private void ApplyAreaMeterCostFilter(int from, int to)
        {
            // Zero means no bound, so the order check applies only when both bounds are set. Equal
            // values are rejected here: 100000 and 100000 show the alert, and nothing is saved.
            if (from >= to && from != 0 && to != 0)
            {
                Dialog.Alert("Максимальная стоимость должна быть больше минимальной");
                return;
            }
            
            // Settings are saved and statuses cleared before the header changes. If the header
            // text changes, its PropertyChanged then starts the recount.
            FilterSettings.AreaMeterCostFrom = from;
            FilterSettings.AreaMeterCostTo = to;
            PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType, false);
            ClearStatuses();

            SetAreaMeterCost(from, to);
        }

        private void SetAreaMeterCost(int from, int to)
        {
            _areaMeterCostFrom = from;
            _areaMeterCostTo = to;
            // The header is rebuilt from empty, with numbers grouped by the ###,###,##0 pattern
            // using _nfi. A from of 150000 alone gives "от 150000 руб." in that grouping, while
            // from 0 and to 200000 gives " до 200000 руб." with a leading space.
            AreaMeterCostValue = string.Empty;
            
            if (from != 0)
            {
                AreaMeterCostValue += $"от {from.ToString("###,###,##0", _nfi)} руб.";
            }
            if (to != 0)
            {
                AreaMeterCostValue += $" до {to.ToString("###,###,##0", _nfi)} руб.";
            }
        }
        
        private void ShowKitchenAreaBottomSheet()
        {
            // Opens with the cached kitchen bounds and hands the result to ApplyKitchenAreaFilter.
            Mvx.IoCProvider.Resolve<IBottomSheetService>().ShowKitchenAreaFilterBottomSheet(ApplyKitchenAreaFilter, _KitchenAreaFrom, _KitchenAreaTo);
        }

        private void ApplyKitchenAreaFilter(int from, int to)
        {
            // The same rule as for price per metre: only when both bounds are set and from is not
            // below to does the alert appear and the method stop.
            if (from >= to && from != 0 && to != 0)
            {
                Dialog.Alert("Максимальная площадь должна быть больше минимальной");
                return;
            }
            
            FilterSettings.KitchenAreaFrom = from;
            FilterSettings.KitchenAreaTo = to;
            PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType, false);
            ClearStatuses();

            SetKitchenArea(from, to);
        }

        private void SetKitchenArea(int from, int to)
        {
            _KitchenAreaFrom = from;
            _KitchenAreaTo = to;
            // Unlike the price header, no unit is added here, because the KitchenAreaValue setter
            // appends it. From 0 and to 20 give " до 20" before the unit, and both zero give an
            // empty header.
            var areaData = string.Empty;

            if (from != 0)
            {
                areaData += $"от {from}";
            }
            if (to != 0)
            {
                areaData += $" до {to}";
            }

            KitchenAreaValue = areaData;
        }

        #region Methods
        
        /// <summary>
        /// Обработка изменения значения типов комнат
        /// </summary>
        private void OnIsEuroRoomTypesSelectedChanged()
        {
            try
            {
                // Selections do not carry over between Euro and separate room types. Every counter
                // is therefore switched and deselected, and the saved room list is emptied to
                // match.
                foreach (RoomCounterItemViewModel roomCounter in RoomCountersItemsCollection)
                {
                    roomCounter.IsEuroType = IsEuroRoomTypesSelected;
                    roomCounter.IsSelected = false;
                }

                FilterSettings.IsFlatsEuroType = IsEuroRoomTypesSelected;
                FilterSettings.RoomCounters.Clear();
                PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType, false);
                ClearStatuses();
            }
            catch (Exception exception)
            {
                // Any exception here is reported to App Center Crashes instead of escaping the
                // property setter.
                Crashes.TrackError(exception);
            }
        }

        /// <summary>
        /// Производит коллекцию вариантов комнат
        /// </summary>
        private void ProduceRoomCounters()
        {
            // Six counters are created from the RoomCounter values 0 to 5. Each gets the current
            // Euro mode and reports its clicks to RoomCounterItemClick.
            for (var i = 0; i < 6; i++)
            {
                var roomCounterVm = new RoomCounterItemViewModel((RoomCounter) i,
                    IsEuroRoomTypesSelected,RoomCounterItemClick);

                RoomCountersItemsCollection.Add(roomCounterVm);
            }
        }

        private void RoomCounterItemClick(RoomCounterItemViewModel item)
        {
            // Clicks from a null item or from an item that is not in this collection are ignored.
            if (item is null || !RoomCountersItemsCollection.Contains(item))
                return;
            
            // The item's current IsSelected decides whether its counter is added to or removed
            // from the saved list.
            if (item.IsSelected)
            {
                FilterSettings.RoomCounters.Add(item.RoomCounter);
            }
            else
            {
                FilterSettings.RoomCounters.Remove(item.RoomCounter);
            }
            
            PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType, false);
            ClearStatuses();
            // The recount is requested directly, since a counter click changes no property of this
            // view model.
            UpdateSearchCount();
        }

        private void TabChanged(FilterTabChangedMessage obj)
        {
            // Tab 0 is this filter. Any other tab makes it inactive, and UpdateSearchCount then
            // does nothing.
            IsTabActive = obj.CurrentTab == 0;

            // A recount on return happens only while the button still shows the plain
            // AppStrings.ShowString text. The returned task is discarded.
            if (ShowResultsButtonTitle == AppStrings.ShowString && IsTabActive)
            {
                _ = UpdateSearchCount();
            }
        }

        private async Task UpdateSearchCount()
        {
            // On an inactive tab no request is made, and the button keeps its current title and
            // state.
            if (!IsTabActive) return;

            try
            {
                // Loading, a disabled button and an empty title are set before the request so the
                // view shows progress meanwhile.
                Loading = true;
                OnSetSearchButtonState?.Invoke(false);
                ShowResultsButtonTitle = string.Empty;
                
                // The previous request's token is cancelled so a slower earlier request is told to
                // stop. A cancelled await ends in the OperationCanceledException caught below,
                // which leaves the state to the newer call.
                if (_cancellationTokenSource.IsNotNull())
                {
                    _cancellationTokenSource.Cancel();
                }

                _cancellationTokenSource = new CancellationTokenSource();
                
                var filter = GetSearchFilter();
                var result = await _searchObjectsManager.SearchObjectsCountAsync(filter, _cancellationTokenSource.Token);

                Loading = false;
                
                // A null result leaves the button disabled with an empty title, and Loading has
                // already been cleared.
                if(result.IsNotNull())
                {
                    // A count above zero in either number enables the button. The first number is
                    // shown in the word form for the property type, and the second with the ЖК
                    // suffix. For example, flat counts (12, 3) give the flat form of 12 followed
                    // by ", 3 ЖК". A type other than Flat, Parking or Storage leaves the title
                    // empty.
                    if (result.Item1 > 0 || result.Item2 > 0)
                    {
                        OnSetSearchButtonState?.Invoke(true);
                        if (SearchPropertyType == PropertyType.Flat)
                        {
                            ShowResultsButtonTitle =
                                $"{PropertyEndingsTitleHelper.GetFlatFormDevided(result.Item1)}, {result.Item2} ЖК";
                        }

                        if (SearchPropertyType == PropertyType.Parking)
                        {
                            ShowResultsButtonTitle =
                                $"{PropertyEndingsTitleHelper.GetPlaceFormDevided(result.Item1)}, {result.Item2} ЖК";
                        }

                        if (SearchPropertyType == PropertyType.Storage)
                        {
                            ShowResultsButtonTitle =
                                $"{PropertyEndingsTitleHelper.GetStorageFormDevided(result.Item1)}, {result.Item2} ЖК";
                        }
                    }
                    else
                    {
                        OnSetSearchButtonState?.Invoke(false);
                        ShowResultsButtonTitle = "Предложений не найдено";
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (System.Security.Authentication.AuthenticationException)
            {
                // An authentication failure stops loading and restores the plain title. The button
                // stays disabled from the start of the method.
                Loading = false;
                ShowResultsButtonTitle = AppStrings.ShowString;
            }
            catch (NullReferenceException)
            {
                // A null reference is handled the same way as an authentication failure.
                Loading = false;
                ShowResultsButtonTitle = AppStrings.ShowString;
            }
        }

        private async Task SelectMortgageSelectionAsync()
        {
            // The mortgage screen opens with the saved selection and returns an entity, or null
            // when it is dismissed without one.
            var result = await NavigationService.Navigate<Core.ViewModels.MortgageSelection.MortgageSelectionViewModel, Data.Entity.MortgageSelectionEntity , MortgageSelectionEntity>(FilterSettings.MortgageSelection);
            if (result == null) return;

            // A non-null result goes to FilterSettingsHelper, and this method changes no state
            // itself. FilterSettings and the mortgage text are updated in
            // SetMortgageSelectionFilter when a FiltersChangedMessage arrives.
            FilterSettingsHelper.ChangeGlobalMortgageSelectionFilterAndRaise(result);
        }
        
        private async Task SelectMoreFiltersAsync()
        {
            // Every item currently shown is passed as selected, and the screen is told whether to
            // offer parking options.
            var selectedItems = MoreFiltersItemsCollection.Select(vm =>
                new SelectableMoreFilterItemViewModel(vm.MoreFiltersType, true)).ToList();

            var result = await NavigationService.Navigate<Core.ViewModels.MoreFilters.SelectMoreFiltersViewModel,
                MoreFiltersNavigationArgs, List<SelectableMoreFilterItemViewModel>>(
                new MoreFiltersNavigationArgs
                {
                    SelectedItems = selectedItems,
                    IsForParkings = SearchPropertyType == PropertyType.Parking
                });
            
            // Nothing changes unless the returned texts differ from the shown names in sequence.
            // The same items in another order count as a change.
            if (!result.Select(vm => vm.Text).SequenceEqual(MoreFiltersItemsCollection.Select(item => item.Name)))
            {
                MoreFiltersItemsCollection.Clear();
                // The saved types are replaced first, then the visible list is rebuilt and copied
                // to the cache for the current type. Because items is a deferred query, AddRange
                // and each ToList build their own view model instances.
                FilterSettings.MoreFiltersTypes.ReplaceWith(result.Select(vm => vm.Entity));
                PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType, false);
                ClearStatuses();
                var items = result.Select(vm => new SearchFilterMoreFilterItemViewModel(vm.Entity, DeleteMoreFilterCommand));
                MoreFiltersItemsCollection.AddRange(items);

                if (SearchPropertyType == PropertyType.Flat)
                {
                    _moreFiltersItemsCollection = items.ToList();
                }
                else
                {
                    _moreFiltersItemsCollectionParkings = items.ToList();
                }
                
                // Analytics gets each chosen type keyed by its ToString value, with its localized
                // text as the value. ToDictionary throws if the same type appears twice.
                var analytics = result.ToDictionary(kv => kv.Entity.ToString(), kv => kv.Entity.ToLocalizedString());
                Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_main_btn_MoreFilters", analytics);
                
                RaisePropertyChanged(() => AnyMoreFilterSelected);
            }
        }
        
        private async Task ShowFinishingsFilter()
        {
            Func<FinishItemViewModel, bool> isSelectedPredicate;
            // Finishes are fetched once and cached. Ordering by IsDefault puts the default item
            // last, since false sorts before true. SingleOrDefault then finds that item and throws
            // if more than one is marked default.
            if (_finishes.IsNullOrEmpty())
            {
                var finishes = await _searchObjectsManager.GetFinishings();
                _finishes = finishes.OrderBy(fe => fe.IsDefault())
                    .Select(f => new FinishItemViewModel(f, DeleteFinishCommand)).ToList();
                
                _defaultFinish = _finishes.SingleOrDefault(f => f.IsDefault());
            }
            
            // With no saved finishes, the default item starts selected if one exists. Otherwise an
            // item starts selected when its id matches a saved id compared as strings.
            if (FilterSettings.Finishes.IsNullOrEmpty())
            {
                isSelectedPredicate = _defaultFinish != null 
                    ? item => item.IsDefault() 
                    : item => false;
            }
            else
            {
                isSelectedPredicate =
                    item => FilterSettings.Finishes.Any(selectedItem => item.Id == selectedItem.Id.ToString());
            }
            
            var items = _finishes.Select(item =>
                new SelectableFeedItemViewModel<string>(item.Id.ToString(), item.Name,
                    isSelectedPredicate(item))).ToArray();

            // The default item's id also picks the preselected entry, which is null when there is
            // no default.
            var preSelectedItem = items.FirstOrDefault(vm => vm.Entity == _defaultFinish?.Id);
            
            Mvx.IoCProvider.Resolve<IBottomSheetService>().ShowFinishingsFilterBottomSheet(items, preSelectedItem, ApplyFinishFilter);
        }

        private void ApplyFinishFilter(IEnumerable<string> itemsSelected)
        {
            if (itemsSelected.IsNotNullNorEmpty())
            {
                // Analytics receives each selected id with the value "1".
                var analytics = itemsSelected.ToDictionary(item => item, item => "1");
                Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_main_btn_Finish", analytics);
                
                
                var selectedFinishingsItems = _finishes.Where(f => itemsSelected.Contains(f.Id.ToString())).ToArray();

                //Проверяем, выбрано ли поле по дефолту(без отделки)
                // Если выбрано, то возвращаем только это одноваришельное поле без отделки
                // Если же не выбрано, то сохраняем все выбранные ячейки параметров
                if (selectedFinishingsItems.Any(sf => sf.IsDefault()))
                {
                    // Choosing the default item, alone or together with others, clears every
                    // finish, leaving FilterSettings.Finishes null just as when nothing is chosen.
                    FinishesItemsCollection.Clear();
                    FilterSettings.Finishes = null;
                }
                else
                {
                    FinishesItemsCollection.ReplaceWith(selectedFinishingsItems);
                    FilterSettings.Finishes = selectedFinishingsItems.Select(fvm => fvm.Finish).ToList();
                }
            }
            else
            {
                FinishesItemsCollection.Clear();
                FilterSettings.Finishes = null;
            }
            // Every branch ends with a save, a refresh of AnyFinishesSelected and ClearStatuses.
            PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType, false);
            
            RaisePropertyChanged(() => AnyFinishesSelected);
            ClearStatuses();
        }

        private void DeleteFinishesItem(TextIdItemViewModel item)
        {
            // The saved finish is found by comparing its id as a string with the item's Id. It is
            // removed from the settings and saved before the visible item is removed.
            var itemToRemove = FilterSettings.Finishes.FirstOrDefault(i => i.Id.ToString() == item.Id);
            FilterSettings.Finishes.Remove(itemToRemove);
            PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType,false);
            ClearStatuses();
            FinishesItemsCollection.Remove(item);
            
            RaisePropertyChanged(() => AnyFinishesSelected);
        }

        private async Task ShowPereustupkaFilterAsync()
        {
            // Assignment options are fetched once and cached as id and label pairs.
            if (_assignments.IsNullOrEmpty())
            {
                var values = await _searchObjectsManager.GetAssignment();
            
                _assignments = values.Select(item => new TextIdItemViewModel(item.Key, item.Value)).ToList();
            }
            
            // The option whose label equals PereustupkaValue starts selected, so the current
            // choice is matched by text, not by id.
            var items = _assignments.Select(item =>
                new SelectableFeedItemViewModel<string>(item.Id, item.Name, item.Name == PereustupkaValue)).ToArray();
            
            Mvx.IoCProvider.Resolve<IBottomSheetService>().ShowPereustupkaFilterBottomSheet(items, ApplyPereustupkaFilter);
        }

        private Task ApplyPereustupkaFilter(string itemSelected)
        {
            // A null choice, such as from a dismissed sheet, changes nothing.
            if(itemSelected.IsNull())
                return Task.CompletedTask;

            var item = _assignments.FirstOrDefault(assignment => assignment.Id == itemSelected);
            // Id "1" is stored as a null Pereustupka. OnStatusesSelected reads that null back as
            // "1", and GetSearchFilter sends no assignment.
            if (item.Id == "1")
            {
                FilterSettings.Pereustupka = null;
            }
            else
            {
                FilterSettings.Pereustupka = new Tuple<string, string>(item.Id, item.Name);
            }

            PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType, false);
            
            ClearStatuses();
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_main_btn_Reassigment", new Dictionary<string, string>
            {
                {item.Name, "1"}
            });
            // The label is set last, so its change notification starts the recount after the
            // settings are saved.
            PereustupkaValue = item.Name;
            return Task.CompletedTask;
        }
        
        private async Task SelectKeysDateAsync()
        {
            // Whatever the screen returns, null included, replaces the saved keys date. A null
            // date then shows the default text.
            var result = await NavigationService.Navigate<KeysDateSelectViewModel, KeysDateEntity, KeysDateEntity>(SelectedKeysDate);

            FilterSettings.KeysDate = result;
            PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType, false);
            SelectedKeysDate = FilterSettings.KeysDate;
            
            ClearStatuses();
        }

        private async Task ShowLocationFilterAsync()
        {
            // Locations are fetched once and cached, and the current one is matched by its name.
            if (_locations.IsNullOrEmpty())
            {
                var values = await _searchObjectsManager.GetLocations();
            
                _locations = values.Select(item => new TextIdItemViewModel(item.Id, item.Name)).ToList();
            }
            
            var items = _locations.Select(item =>
                new SelectableFeedItemViewModel<string>(item.Id, item.Name, item.Name == LocationValue)).ToArray();
            
            Mvx.IoCProvider.Resolve<IBottomSheetService>().ShowLocationFilterBottomSheet(items, ApplyLocationFilter);
        }

        private Task ApplyLocationFilter(string itemSelected)
        {
            if(itemSelected.IsNull())
                return Task.CompletedTask;

            var item = _locations.FirstOrDefault(location => location.Id == itemSelected);
            // The "none" id, in any letter case, stores no location. Any other id is stored
            // together with its name, which PrepareFilterSettings shows on restore.
            if (string.Equals(item.Id, "none", StringComparison.InvariantCultureIgnoreCase))
            {
                FilterSettings.Location = null;
            }
            else
            {
                FilterSettings.Location = new LocationEntity
                {
                    Id = item.Id,
                    Name = item.Name
                };
            }

            PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType,false);
            ClearStatuses();
            
            LocationValue = item.Name;
            return Task.CompletedTask;
        }

        private void ShowCeilingHeightFilter()
        {
            // Four fixed options are offered: the "doesn't matter" text and three "from" values
            // built with FromSomeMetersTemplate. The current CeilingHeightValue marks which one is
            // selected.
            Mvx.IoCProvider.Resolve<IBottomSheetService>().ShowCeilingHeightFilterBottomSheet(ApplyCeilingHeightFilter, 
            new[] { AppStrings.DoesntMetter,
                string.Format(AppStrings.FromSomeMetersTemplate, "2,7"),
                string.Format(AppStrings.FromSomeMetersTemplate, "3"),
                string.Format(AppStrings.FromSomeMetersTemplate, "4") },
                CeilingHeightValue);
        }

        private void ApplyCeilingHeightFilter(string result)
        {
            var value = 0;
            
            // For a "from" option, the first three characters and the " м" suffix are stripped and
            // the rest is parsed with _nfi. The metres are stored as hundredths, so 2.7 becomes
            // 270. A failed parse leaves 0, which is treated as "doesn't matter".
            if (result != AppStrings.DoesntMetter)
            {
                result = result.Remove(0, 3);
                result = result.Replace(" м", "");

                float.TryParse(result, NumberStyles.Float, _nfi, out var value2);

                value = (int) (value2 * 100);
            }
            
            _ceilingHeightMin = value;
            FilterSettings.CeilingHeightFrom = value;
            PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType,false);
            ClearStatuses();

            // Zero shows the default text and reports the event without parameters.
            if (value == 0)
            {
                CeilingHeightValue = AppStrings.DoesntMetter;
                Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_main_btn_Height");
            }

            var string2m = (value / 100f).ToString(new CultureInfo("ru-RU"));

            // Otherwise the header is rebuilt from the stored hundredths, 270 giving "2,7" in the
            // Russian culture, and the event carries the "от" key.
            if (value != 0)
            {
                CeilingHeightValue = string.Format(AppStrings.FromSomeMetersTemplate, string2m);
                Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_main_btn_Height", new Dictionary<string, string>
                {
                    {"от", "1"}
                });
            }
        }

        private void ShowFloorFilter()
        {
            // The sheet is preselected with the cached bounds and three flags, each true when its
            // label is present in FloorFilterItemsCollection.
            Mvx.IoCProvider.Resolve<IBottomSheetService>().ShowFloorFilterBottomSheet(ApplyFloorFilter,
                _floortMin, _floortMax,
                FloorFilterItemsCollection.Any(
                    item => item.Name == "Не первый"), FloorFilterItemsCollection.Any(
                    item => item.Name == "Не последний"),
                FloorFilterItemsCollection.Any(
                item => item.Name == "Только последний"));
        }

        private void ApplyFloorFilter(int from, int to, bool notFirst, bool notLast, bool onlyLast)
        {
            var analytics = new Dictionary<string, string>();
            var floorData = string.Empty;
            
            // The header follows the bounds: 0 and 7 give "до 7", 3 and 0 give "от 3", 3 and 7
            // give "от 3 до 7", and both zero give no text.
            if (from == 0 && to == 0)
            {
                _floortMin = _floortMax = 0;
                floorData = string.Empty;
            }

            if (from == 0 && to != 0)
            {
                floorData = "до " + to;
                analytics.Add("до", "1");
            }

            if (from != 0 && to == 0)
            {
                floorData = "от " + from;
                analytics.Add("от", "1");
            }

            // The order check runs before anything is stored or reported. From 8 and to 5 shows
            // the alert and returns, while equal bounds such as 4 and 4 are accepted.
            if (from > to && to != 0 && from != 0)
            {
                Dialog.Alert("Максимальный этаж должен быть больше минимального");
                return;
            }

            if (from != 0 && to != 0)
            {
                floorData = $"от {from} до {to}";
                analytics.Add("от", "1");
                analytics.Add("до", "1");
            }
            
            _floortMin = from;
            _floortMax = to;

            // The checked options become label items in a fixed order. These exact labels are the
            // ones GetSearchFilter and ShowFloorFilter match.
            var floorFilterTosave = new List<SingleTextItemViewModel>();

            if (notFirst)
            {
                floorFilterTosave.Add(new SingleTextItemViewModel("Не первый",DeleteFloorFilterCommand));
                analytics.Add("Не первый", "1");
            }

            if (notLast)
            {
                floorFilterTosave.Add(new SingleTextItemViewModel("Не последний",DeleteFloorFilterCommand));
                analytics.Add("Не последний", "1");
            }
            
            if (onlyLast)
            {
                floorFilterTosave.Add(new SingleTextItemViewModel("Только последний",DeleteFloorFilterCommand));
                analytics.Add("Только последний", "1");
            }

            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_main_btn_Floors", analytics);
            
            // Settings keep only the labels. The visible list is replaced only when its label
            // sequence differs, which avoids a needless collection reset.
            FilterSettings.FloorTo = to;
            FilterSettings.FloorFrom = from;
            FilterSettings.FloorFilters = floorFilterTosave.Select(item => item.Name).ToList();
            PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType, false);

            ClearStatuses();
            
            FloorValue = floorData;
            
            if (!floorFilterTosave.Select(vm => vm.Name).SequenceEqual(FloorFilterItemsCollection.Select(item => item.Name)))
            {
                FloorFilterItemsCollection.ReplaceWith(floorFilterTosave);
                RaisePropertyChanged(() => AnyFloorFilterSelected);
            }
        }

        private async Task ShowApartmentFilterAsync()
        {
            // Apartment types are fetched each time the sheet opens, and the current one is
            // matched by its label. They are shown with the same bottom sheet method as the
            // assignment filter.
            var apartments = await _searchObjectsManager.GetApartment();
            var items = apartments.Select(item =>
                new SelectableFeedItemViewModel<string>(item.Key, item.Value, item.Value == ApartmentsValue))
                .ToArray();
            
            Mvx.IoCProvider.Resolve<IBottomSheetService>().ShowPereustupkaFilterBottomSheet(items, item => ApplyApartmentFilter(item, apartments));
        }

        private Task ApplyApartmentFilter(string item, List<ApartmentFilterEntity> apartments)
        {
            if(item.IsNull()) 
                return Task.CompletedTask;
            
            // The list fetched for the sheet is passed along, and the chosen key is looked up in
            // it. An unknown key changes nothing.
            var data = apartments.Where(a => a.Key == item).FirstOrDefault();
            if (data != null)
            {
                FilterSettings.Apartments = data;
                PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType, false);
                ClearStatuses();
                ApartmentsValue = data.Value;
            }
            
            return Task.CompletedTask;
        }
        
        private void DeleteFloorFilterItem(SingleTextItemViewModel item)
        {
            // The label is removed from the saved FloorFilters and saved before the visible item
            // is removed, keeping both in step.
            FilterSettings.FloorFilters.Remove(item.Name);
            PreferencesProvider.SaveFilterSettings(FilterSettings, SearchBuildingType,false);
            ClearStatuses();
            FloorFilterItemsCollection.Remove(item);
            
            RaisePropertyChanged(() => AnyFloorFilterSelected);
        }
        public override void DoSubscribe()
        {
            base.DoSubscribe();
            
            // Each FiltersChangedMessage passes its mortgage selection, possibly null, to
            // SetMortgageSelectionFilter, whatever else the message changed. The token is disposed
            // in DoUnsubscribe.
            _mortgageSelectionFilterChangedToken = MvxMessenger.Subscribe((FiltersChangedMessage message) =>
                SetMortgageSelectionFilter(message.FilterSettings?.MortgageSelection));
        }

        public override void DoUnsubscribe()
        {
            base.DoUnsubscribe();
            
            _mortgageSelectionFilterChangedToken?.Dispose();
        }

        private void SetMortgageSelectionFilter(MortgageSelectionEntity entity)
        {
            FilterSettings.MortgageSelection = entity;
            // A null or default entity shows AppStrings.NoSpecified, and any other entity shows
            // AppStrings.Specified. The count is then refreshed directly.
            MortgageSelectionValue = entity.IsNullOrDefault() ? AppStrings.NoSpecified : AppStrings.Specified;
            UpdateSearchCount();
        }
        
        #endregion
    }
}
