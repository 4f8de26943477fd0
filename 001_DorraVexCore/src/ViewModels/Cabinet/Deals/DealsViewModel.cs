/*
 * Drives a deals list screen. It builds one search request from the current stage, stage picks,
 * deposit and payment options, chosen clients, sort and period, sends it through the cabinet
 * manager and shows the returned items. Initialize runs LoadFilters before LoadData, so the period
 * is set on the request before the first load. Each filter command opens a picker, stores the
 * result in a private field and reloads. LoadData rebuilds the request's Options on every call,
 * while Period, Sort and ClientIds stay on the shared _searchApplicationsEntity. Period changes
 * come both from LoadFilters and from a messenger subscription; the _loadingPeriod flag stops the
 * startup call from saving the period or loading data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Plugin.Media.Abstractions;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Entity.Cabinet;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Managers.Cabinet;
using DorraVex.Core.Extensions;
using DorraVex.Core.Helpers;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Providers.Preferences;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Dialogs;
using DorraVex.Core.Services.Toast;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.Cabinet.Clients;
using DorraVex.Core.ViewModels.Cabinet.Flats;
using DorraVex.Core.ViewModels.Messages;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.ViewModels.NavigationArgs.Cabinet;
using DorraVex.Core.ViewModels.SearchResults;
using DorraVex.Core.ViewModels.SearchResults.Sort;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Cabinet.Deals
{
    /// <summary>
    /// Implementing IMvxViewModel&lt;StageType&gt; lets MvvmCross navigation hand the stage to
    /// Prepare, which runs before Initialize.
    /// </summary>
    public class DealsViewModel : CabinetBasePageModel<DealItemViewModel>, IMvxViewModel<StageType>
    {
        private readonly IBottomSheetService _bottomSheetService;
        private readonly IPreferencesProvider _preferencesProvider;
        /// <summary>
        /// Created once and reused for every load. SelectPeriod writes Period, GoToSort writes
        /// Sort, and LoadData writes Options, ClientIds and Group just before sending.
        /// </summary>
        private SearchApplicationsEntity _searchApplicationsEntity;
        private SortItemViewModel _currentSort;
        /// <summary>
        /// The token is kept in a field because the MvvmCross messenger holds subscriptions weakly
        /// by default, so the subscription lasts only while the token is referenced.
        /// </summary>
        private MvxSubscriptionToken _periodChanged;
        /// <summary>
        /// True only around the SelectPeriod calls made from LoadFilters, so those calls neither
        /// save the period to preferences nor start a load. Initialize loads right afterwards.
        /// </summary>
        private bool _loadingPeriod;
        /// <summary>
        /// Each item's Title groups it and its Text is the value sent. LoadData turns the list into
        /// Options entries, and every period change empties it.
        /// </summary>
        private List<StageItemViewModel> _selectedStages;
        private List<ClientsListItemViewModel> _selectedClients;
        /// <summary>
        /// Both this list and _selectedPayment start null and are passed as-is to the option
        /// picker. LoadData checks IsNotNullNorEmpty before adding them.
        /// </summary>
        private List<string> _selectedDeposit;
        private List<string> _selectedPayment;
        /// <summary>
        /// Bounds of the last custom range, shown again in the period bottom sheet. A preset period
        /// resets both to DateTime.MinValue.
        /// </summary>
        private DateTime _selectedCustomPeriodFrom;
        private DateTime _selectedCustomPeriodTo;

        private StageType _stage;
        private bool _sortAscension;
        private string _sortText;
        private string _searchText;
        private bool _searchPlusVisible;
        private bool _cleanSearchVisible;
        private string _searchPlusCount;
        private bool _stagesSet;
        private bool _depositActSet;
        private bool _paymentSet;
        private bool _isEmpty;

        public override string Title { get; set; }
        public override string Subtitle { get; set; }

        public StageType Stage
        {
            get => _stage;
            set => SetProperty(ref _stage, value);
        }

        public bool SortAscension
        {
            get => _sortAscension;
            set => SetProperty(ref _sortAscension, value);
        }

        public string SortText
        {
            get => _sortText;
            set => SetProperty(ref _sortText, value);
        }
        
        public string SearchText
        {
            get => _searchText;
            set => SetProperty(ref _searchText, value);
        }

        public bool SearchPlusVisible
        {
            get => _searchPlusVisible;
            set => SetProperty(ref _searchPlusVisible, value);
        }

        public bool CleanSearchVisible
        {
            get => _cleanSearchVisible;
            set => SetProperty(ref _cleanSearchVisible, value);
        }

        public string SearchPlusCount
        {
            get => _searchPlusCount;
            set => SetProperty(ref _searchPlusCount, value);
        }

        public IMvxAsyncCommand SortCmd => new MvxAsyncCommand(GoToSort);
        public IMvxAsyncCommand StagesCmd { get; }
        public IMvxAsyncCommand DepositActCmd { get; }
        public IMvxAsyncCommand PaymentCmd { get; }
        public IMvxAsyncCommand SearchCmd { get; }
        public IMvxCommand SelectPeriodCmd { get; }
        public IMvxCommand SelectStageCmd { get; }
        public ICommand CleanSearchCmd { get; }

        public bool StagesSet
        {
            get => _stagesSet;
            set => SetProperty(ref _stagesSet, value);
        }

        public bool DepositActSet
        {
            get => _depositActSet;
            set => SetProperty(ref _depositActSet, value);
        }

        public bool PaymentSet
        {
            get => _paymentSet;
            set => SetProperty(ref _paymentSet, value);
        }

        public IMvxAsyncCommand<DealItemViewModel> SelectionChangedCommand { get; set; }
        
        public IList<SelectableFeedItemViewModel<PeriodEntity>> Periods { get; private set; }

        public delegate void ChangeStage(StageType stage);
        
        /// <summary>
        /// Used as the callback for the stages bottom sheet. The LoadData task is not awaited, so
        /// this returns before the new results arrive.
        /// </summary>
        public void ChangeStageMethod(StageType stage)
        {
            Stage = stage;
            Title = stage.ToRussianString();
            // Title is a plain auto-property with no notification of its own, so the view sees the
            // new value only through this explicit raise.
            RaisePropertyChanged("Title");
            LoadData();
        }

        #region INTEFACES METHODS

        /// <summary>
        /// Only stores the stage and its title. No data is fetched here, because Initialize does
        /// the loading after Prepare.
        /// </summary>
        public void Prepare(StageType parameter)
        {
            Stage = parameter;
            Title = parameter.ToRussianString();
        }
        
        #endregion

        public bool IsEmpty
        {
            get => _isEmpty;
            set => SetProperty(ref _isEmpty, value);
        }

        /// <summary>
        /// Sets the starting state: sort by client FIO ascending with matching text, the
        /// placeholder search text, the period subscription and all commands.
        /// </summary>
        public DealsViewModel(
            ICabinetManager cabinetManager,
            IBottomSheetService bottomSheetService,
            IPreferencesProvider preferencesProvider) : base(cabinetManager)
        {
            _bottomSheetService = bottomSheetService;
            _preferencesProvider = preferencesProvider;

            _searchApplicationsEntity = new SearchApplicationsEntity();
            _currentSort = new SortItemViewModel(SortType.ClientFIO, "ФИО клиента", true, true);
            SortText = $"Отсортировано по ФИО клиента по возрастанию";
            SearchText = AppStrings.SearchByClients;
            SortAscension = true;

            // Every PeriodSelectedMessage published on the messenger is routed to SelectPeriod for
            // as long as _periodChanged is held.
            _periodChanged = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<PeriodSelectedMessage>(SelectPeriod);

            StagesCmd = new MvxAsyncCommand(async () => await SelectStages());
            DepositActCmd = new MvxAsyncCommand(async () => await SelectDeposit());
            PaymentCmd = new MvxAsyncCommand(async () => await SelectPayment());
            SearchCmd = new MvxAsyncCommand(async () => await OpenSearch());
            CleanSearchCmd = new MvxCommand(() => CleanSearch());
            SelectPeriodCmd = new MvxCommand(() => OpenPeriodBottomSheet());
            SelectStageCmd = new MvxCommand(() => OpenStagesBottomSheet());

            SelectionChangedCommand = new MvxAsyncCommand<DealItemViewModel>(DealSelected);

            // The stage and client lists start empty rather than null, so LoadData can read them
            // without null checks.
            _selectedStages = new List<StageItemViewModel>();
            _selectedClients = new List<ClientsListItemViewModel>();
        }

        /// <summary>
        /// LoadFilters must finish first so the request already carries the period. It suppresses
        /// its own load, so data is fetched once here.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            await LoadFilters();

            await LoadData();
        }

        #region Public Methods

        public async Task LoadData()
        {
            // Loading is cleared only after Intercept returns, together with IsEmpty and the
            // toast.
            Loading = true;

            await ExceptionInterceptor.Intercept(async () =>
            {
                // With no connection the alert is shown and the block returns early. The code
                // after Intercept still runs, so IsEmpty, Loading and the toast reflect the Items
                // already present.
                if (!Connectivity.NetworkAccess.HasConnection())
                {
                    await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                    
                    return;
                }
                
                // Groups stage picks by Title. For example, picks (A,x), (A,y) and (B,z) become
                // {A:[x,y], B:[z]}.
                Dictionary<string, List<string>> options = new Dictionary<string, List<string>>();

                if (_selectedStages.IsNotNullNorEmpty())
                {
                    _selectedStages.ForEach(item =>
                    {
                        if (options.Keys.Any(key => key == item.Title))
                        {
                            options[item.Title].Add(item.Text);
                        }
                        else
                        {
                            options.Add(item.Title, new List<string>() { item.Text });
                        }
                    });
                }

                // For a specific stage this makes sure its key exists, so the lookup in the else
                // branch below can't miss. With no picks under that stage, the stage is sent with
                // an empty array.
                if (Stage != StageType.AllStages
                    && options.Keys.Any(key => key == Stage.ToRussianString()) == false)
                {
                    options.Add(Stage.ToRussianString(), new List<string>());
                }

                // Options is replaced on every call, so filters cleared since the last load are
                // not carried over. Deposit and payment picks go under the "deposit" and
                // "pay_type" keys as their texts.
                _searchApplicationsEntity.Options = new Dictionary<string, string[]>();
                if (_selectedDeposit.IsNotNullNorEmpty())
                {
                    _searchApplicationsEntity.Options.Add("deposit", _selectedDeposit.ToArray());
                }

                if (_selectedPayment.IsNotNullNorEmpty())
                {
                    _searchApplicationsEntity.Options.Add("pay_type", _selectedPayment.ToArray());
                }

                // With AllStages every grouped stage is sent. Otherwise only the current stage's
                // group is sent: for stage B with {A:[x], B:[z]}, only B:[z] goes out and the
                // picks under A are dropped.
                if (Stage == StageType.AllStages)
                {
                    foreach (var option in options)
                    {
                        _searchApplicationsEntity.Options.Add(option.Key, option.Value.ToArray());
                    }
                }
                else
                {
                    _searchApplicationsEntity.Options.Add(Stage.ToRussianString(),
                        options[Stage.ToRussianString()].ToArray());
                }

                // An empty client list yields an empty ClientIds array.
                _searchApplicationsEntity.ClientIds = _selectedClients.Select(client =>
                    client.Id
                ).ToArray();

                _searchApplicationsEntity.Group = "client";

                var applications = await _cabinetManager.SearchApplications(_searchApplicationsEntity);

                var viewModels = applications.Select(item => new DealItemViewModel(item) { }).ToList();
                    
                // Items is bound to the view, so the new collection is swapped in on the main
                // thread. It replaces the old collection rather than merging with it.
                InvokeOnMainThread(() =>
                {
                    Items = new MvxObservableCollection<DealItemViewModel>(viewModels);
                });
            });

            // Items may still be null before the first successful load; IsNullOrEmpty and the ?? 0
            // below both cover that case.
            IsEmpty = Items.IsNullOrEmpty();
            Loading = false;

            // The toast text is chosen by count; for example, three items give GetRecordForm(3).
            var recordForm = PropertyEndingsTitleHelper.GetRecordForm(Items?.Count ?? 0);

            Mvx.IoCProvider.Resolve<IToastService>().ShowToast(recordForm);
        }

        /// <summary>
        /// Fetches the selectable periods, marks the "all" entry, then applies either the saved
        /// period or a default range through SelectPeriod.
        /// </summary>
        public async Task LoadFilters()
        {
            await ExceptionInterceptor.Intercept(async () =>
            {
                var periods = await _cabinetManager.GetApplicationsPeriod();

                Periods = periods.Select(item =>
                    new SelectableFeedItemViewModel<PeriodEntity>(item, item.Title)
                ).ToList();
            });
            
            // Periods stays null if the request failed. SelectPeriod then skips the selection
            // marks and still applies the period.
            if (Periods.IsNotNullNorEmpty())
            {
                // Marks "all" as the initial choice. SelectPeriod right below overwrites these
                // marks: it selects the matching entry for a preset and clears every mark for a
                // custom range.
                if (Periods.Any(item => item.Entity.ApiString == "all"))
                {
                    Periods.First(item => item.Entity.ApiString == "all").IsSelected = true;
                }
            }
            
            var selectedPeriod = _preferencesProvider.GetSavedPeriod();

            // With nothing saved, a range from now to 28 days later is built into a message and
            // applied through the same path as a saved one.
            if (selectedPeriod.IsNull())
            {
                // The flag brackets each synchronous SelectPeriod call, so that call skips saving
                // and loading; Initialize calls LoadData next.
                _loadingPeriod = true;
                var start = DateTime.Now;

                SelectPeriod(new PeriodSelectedMessage(this, start, start.AddDays(28)));
                _loadingPeriod = false;
            }
            else
            {
                _loadingPeriod = true;
                SelectPeriod(selectedPeriod);
                _loadingPeriod = false;
            }
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Opens the sort screen with the current sort and takes the first returned item. On a null
        /// or empty result the current sort is kept, but Sort and SortText are still rewritten and
        /// data reloads.
        /// </summary>
        private async Task GoToSort()
        {
            var result =
                await NavigationService
                    .Navigate<SortViewModel, SortNavigationArgs, List<SortItemViewModel>>(new SortNavigationArgs()
                    {
                        SelectedItem = _currentSort,
                        SortType = SortNavigationType.MultiSelection
                    });

            if (result != null && result.Count != 0)
            {
                _currentSort = result.FirstOrDefault();
                SortAscension = _currentSort.Ascension;
            }

            // Sort is sent as two strings, the field's REST name and a direction. For example,
            // ascending client FIO gives [ClientFIO.ToRestString(), "asc"].
            _searchApplicationsEntity.Sort = new[]
                {_currentSort.Entity.ToRestString(), _currentSort.Ascension ? "asc" : "desc"};
            SortText = $"Отсортировано {_currentSort.Text} по {(_currentSort.Ascension ? "возрастанию" : "убыванию")}";

            await LoadData();
        }


        /// <summary>
        /// A null result clears the stage picks and StagesSet. Any returned list, even an empty
        /// one, is stored and sets StagesSet to true.
        /// </summary>
        private async Task SelectStages()
        {
            var result = await NavigationService
                .Navigate<SelectStagesViewModel, SelectStagesNavArgs, List<StageItemViewModel>>(
                    new SelectStagesNavArgs(_selectedStages, Stage.ToRussianString()));

            if (result != null)
            {
                _selectedStages = result;
                StagesSet = true;
            }
            else
            {
                _selectedStages = new List<StageItemViewModel>();
                StagesSet = false;
            }

            await LoadData();
        }

        /// <summary>
        /// Deposit picks are kept only as their Text values. A null result clears them and turns
        /// DepositActSet off; then data reloads.
        /// </summary>
        private async Task SelectDeposit()
        {
            var result = await NavigationService
                .Navigate<SelectOptionsViewModel, SelectOptionsNavArgs, List<SelectableFeedItemViewModel>>(
                    new SelectOptionsNavArgs(_selectedDeposit, "Залог/Акт"));

            if (result != null)
            {
                _selectedDeposit = result.Select(item => item.Text).ToList();
                DepositActSet = true;
            }
            else
            {
                _selectedDeposit = new List<string>();
                DepositActSet = false;
            }

            await LoadData();
        }

        /// <summary>
        /// Works like SelectDeposit, but for payment types, PaymentSet and the "pay_type" option.
        /// </summary>
        private async Task SelectPayment()
        {
            var result = await NavigationService
                .Navigate<SelectOptionsViewModel, SelectOptionsNavArgs, List<SelectableFeedItemViewModel>>(
                    new SelectOptionsNavArgs(_selectedPayment, "Тип оплаты"));

            if (result != null)
            {
                _selectedPayment = result.Select(item => item.Text).ToList();
                PaymentSet = true;
            }
            else
            {
                _selectedPayment = new List<string>();
                PaymentSet = false;
            }

            await LoadData();
        }

        /// <summary>
        /// The search field shows the first client's short name form plus a counter for the rest.
        /// For example, three clients give "+2" with SearchPlusVisible true, while one client gives
        /// "+0" with SearchPlusVisible false.
        /// </summary>
        private async Task OpenSearch()
        {
            var result = await NavigationService
                .Navigate<SearchClientsViewModel, IList<ClientsListItemViewModel>, List<ClientsListItemViewModel>>(
                    _selectedClients);

            if (result != null)
            {
                _selectedClients = result;
                SearchText = _selectedClients.FirstOrDefault().Name.ToShortFioForm();
                SearchPlusVisible = _selectedClients.Count() > 1;
                SearchPlusCount = $"+{_selectedClients.Count() - 1}";
                CleanSearchVisible = true;
            }
            else
            {
                _selectedClients = new List<ClientsListItemViewModel>();
                SearchText = AppStrings.SearchByClients;
                SearchPlusVisible = false;
                CleanSearchVisible = false;
            }
                
            await LoadData();
        }

        /// <summary>
        /// Opens the detail screen for the tapped deal, passing its entity.
        /// </summary>
        private async Task DealSelected(DealItemViewModel item)
        {
            await NavigateTo<DealViewModel, DealEntity>(item.Entity);
        }

        /// <summary>
        /// Clears the client filter and restores the placeholder, then starts LoadData without
        /// awaiting it.
        /// </summary>
        private void CleanSearch()
        {
            SearchText = AppStrings.SearchByClients;
            SearchPlusVisible = false;
            _selectedClients = new List<ClientsListItemViewModel>();
            CleanSearchVisible = false;
            
            LoadData();
        }

        /// <summary>
        /// Passes the period list and the last custom bounds, which are DateTime.MinValue after a
        /// preset was chosen.
        /// </summary>
        private void OpenPeriodBottomSheet()
        {
            _bottomSheetService.ShowPeriodBottomSheet(Periods, _selectedCustomPeriodFrom, _selectedCustomPeriodTo);
        }

        /// <summary>
        /// Hands ChangeStageMethod to the sheet as the callback for a chosen stage.
        /// </summary>
        private void OpenStagesBottomSheet()
        {
            _bottomSheetService.ShowStagesBottomSheet(Stage, ChangeStageMethod);
        }

        /// <summary>
        /// Handles both preset and custom periods: it updates the selection marks, the request
        /// Period and the Subtitle. When not called from LoadFilters, it also saves the choice and
        /// reloads.
        /// </summary>
        private void SelectPeriod(PeriodSelectedMessage obj)
        {
            var subtitle = string.Empty;

            // For presets this is today's label, used as the end of the range. The custom branch
            // reuses the variable for the start label.
            var currentTime = DateTime.Now.ToString("dd.MM");

            var fromTime = DateTime.MinValue;

            if (obj.IsCustom == false)
            {
                foreach (var period in Periods ?? Enumerable.Empty<SelectableFeedItemViewModel<PeriodEntity>>())
                {
                    if (period.Entity.ApiString == obj.Period.ApiString)
                        period.IsSelected = true;
                    else
                        period.IsSelected = false;
                }

                // Ranges count today as a day: "week" goes back 6 days for 7 in total and
                // "two_weeks" goes back 13 for 14. The month-based cases go back and then add one
                // day. Any other ApiString, such as "all", leaves fromTime at MinValue.
                switch (obj.Period.ApiString)
                {
                    case "two_weeks":
                        fromTime = DateTime.Now.AddDays(-13);
                        subtitle = $"Две недели, {fromTime:dd.MM} - {currentTime}";
                        break;
                    case "week":
                        fromTime = DateTime.Now.AddDays(-6);
                        subtitle = $"Неделя, {fromTime:dd.MM} - {currentTime}";
                        break;
                    case "month":
                        fromTime = DateTime.Now.AddMonths(-1).AddDays(1);
                        subtitle = $"Месяц, {fromTime:dd.MM} - {currentTime}";
                        break;
                    case "quarter":
                        fromTime = DateTime.Now.AddMonths(-3).AddDays(1);
                        subtitle = $"Квартал, {fromTime:dd.MM} - {currentTime}";
                        break;
                    case "half_year":
                        fromTime = DateTime.Now.AddMonths(-6).AddDays(1);
                        subtitle = $"Полгода, {fromTime:dd.MM} - {currentTime}";
                        break;
                    case "year":
                        fromTime = DateTime.Now.AddYears(-1).AddDays(1);
                        subtitle = $"Год, {fromTime:dd.MM} - {currentTime}";
                        break;
                }

                // MinValue means no preset matched, so Period is cleared and the request carries
                // no date limit. The subtitle then stays empty and the fallback text is shown.
                if (fromTime != DateTime.MinValue)
                {
                    _searchApplicationsEntity.Period = new DateTimeRange(fromTime, DateTime.Now);
                }
                else
                {
                    _searchApplicationsEntity.Period = null;
                }

                // A preset replaces any custom range, so the stored custom bounds are reset.
                _selectedCustomPeriodFrom = DateTime.MinValue;
                _selectedCustomPeriodTo = DateTime.MinValue;
            }
            else
            {
                // A custom range matches no listed period, so every mark is cleared.
                foreach (var period in Periods ?? Enumerable.Empty<SelectableFeedItemViewModel<PeriodEntity>>())
                {
                    period.IsSelected = false;
                }

                fromTime = obj.FromTime;
                currentTime = obj.FromTime.ToString("dd.MM");
                var toTime = obj.ToTime;

                subtitle = $"Произвольный, {currentTime} - {toTime:dd.MM}";

                _searchApplicationsEntity.Period = new DateTimeRange(obj.FromTime, obj.ToTime);
                _selectedCustomPeriodFrom = obj.FromTime;
                _selectedCustomPeriodTo = obj.ToTime;
            }

            // Subtitle is an auto-property without notification, hence the explicit raise.
            Subtitle = subtitle != string.Empty ? subtitle : "За все время";
            RaisePropertyChanged("Subtitle");

            // Any period change drops the stage picks and turns the StagesSet indicator off.
            _selectedStages = new List<StageItemViewModel>();
            StagesSet = false;

            // Outside LoadFilters, the message is saved to preferences and LoadData starts without
            // being awaited.
            if (_loadingPeriod == false)
            {
                _preferencesProvider.SaveSelectedPeriod(obj);
                LoadData();
            }
        }

        #endregion
    }
}
