/*
 * Shows mortgage offers grouped by bank for one flat or building, and lets the user re-sort,
 * refilter, share, and open one bank's offers. AllMortgageOffersViewModel gets the current
 * mortgage filter from stored preferences and the flat or building id from its navigation args.
 * LoadAllOffers then asks ISearchObjectsManager for offers using the current filter and sort, and
 * wraps each bank group in an AllMortgageOffersItemViewModel for the bound list. The filter and
 * sort live in fields shared by every load. Sort changes come back as navigation results from the
 * sort page or the bank page, while filter changes arrive as a FiltersChangedMessage through the
 * messenger. Each reload replaces the whole list and the PDF link used for sharing.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Text;

using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Xamarin.Essentials;
using MvvmCross.Plugin.Messenger;

using DorraVex.Core.Commands;
using DorraVex.Core.Extensions;
using DorraVex.Core.Helpers;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using DorraVex.Core.Providers.Preferences;
using DorraVex.Core.Data.Managers.SearchObjects;

using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs.MortgageSelection;

using DorraVex.Core.ViewModels.Messages;

using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Entity.MortgageSelection;
using DorraVex.Core.Data.Entity.MortgageSelection.AllOffers;
using DorraVex.Core.Data.Enums;

namespace DorraVex.Core.ViewModels.MortgageSelection
{
    /// <summary>
    /// Read-only display row for one bank's offers. Each text property is computed from the wrapped
    /// entity on every read and falls back to "-" when the value is missing.
    /// </summary>
    public class AllMortgageOffersItemViewModel
        : SimpleViewModel
    {
        private readonly AllBankMortgageOffersEntity _allBankOffersEntity;

        public int BankId => _allBankOffersEntity.BankId;

        public string BankLogoUrl => _allBankOffersEntity.BankLogo;

        public string BankName => _allBankOffersEntity.BankName;

        public int OffersCount => _allBankOffersEntity.BankOffers.Length;

        public string ApartmentPrice => _allBankOffersEntity.MinCost?.ToCostString() ?? "-";

        public string PaymentFrom => _allBankOffersEntity.MinPayment?.ToCostString() ?? "-";

        /// <summary>
        /// Uses one decimal place and the current culture's separator, so a MinRate of 7.26 reads
        /// as "7.3 %".
        /// </summary>
        public string RateFrom => _allBankOffersEntity.MinRate.HasValue ? $"{_allBankOffersEntity.MinRate.Value:F1} %" : "-";

        public AllMortgageOffersItemViewModel(AllBankMortgageOffersEntity allBankOffersEntity)
        {
            _allBankOffersEntity = allBankOffersEntity;
        }
    }

    public class AllMortgageOffersViewModel
        : BasePageModel, IMvxViewModel<AllMortgageOffersArgs>
    {
        private readonly ISearchObjectsManager _searchObjectsManager;
        private readonly IPreferencesProvider _preferencesProvider;
        private readonly IMvxMessenger _messenger;

        /// <summary>
        /// LoadAllOffers uses the flat id when it is set, and falls back to the building id only
        /// when the flat id is null.
        /// </summary>
        private int? _flatId, _buildingId;

        /// <summary>
        /// Current mortgage filter. Prepare() seeds it from the stored filter settings for new
        /// buildings, and it is replaced when a different filter arrives by message. It is passed
        /// to every load and to the bank page.
        /// </summary>
        private MortgageSelectionEntity _mortgageSelectionFilter;

        private MvxSubscriptionToken _filterChangesMessageToken;

        /// <summary>
        /// Set by a load that returns offers and appended to the shared text, so it stays null
        /// until such a load completes.
        /// </summary>
        private string _pdfUrl;

        /// <summary>
        /// Deep-link targets from the navigation args. A bank id here makes Initialize open that
        /// bank's page once the list has loaded.
        /// </summary>
        private int? _immediatelyGoToBankId, _immediatelyGoToOfferId;

        #region Properties
        public override string Title => AppStrings.AllPrograms;

        public MvxObservableCollection<AllMortgageOffersItemViewModel> AllOffers { get; }
            = new MvxObservableCollection<AllMortgageOffersItemViewModel>();


        private MortgageOffersSortEntity _sortEntity;

        /// <summary>
        /// Stays null until a sort page returns one, so the first load passes no sort. The setter
        /// raises SortText so the bound sort label follows every change.
        /// </summary>
        private MortgageOffersSortEntity SortEntity
        {
            get => _sortEntity;
            set
            {
                _sortEntity = value;
                RaisePropertyChanged(() => SortText);
            }
        }

        public string SortText => SortEntity.GetSortText();

        #endregion

        #region Commands

        private ISafeAsyncCommand _shareCommand;
        /// <summary>
        /// Each command is created on first read and cached in its backing field, so bindings
        /// always get the same instance.
        /// </summary>
        public ISafeAsyncCommand ShareCommand => _shareCommand ?? (_shareCommand = new SafeAsyncCommand(OnShare));

        private IMvxCommand _changeSortCommand;
        public IMvxCommand ChangeSortCommand => _changeSortCommand ?? (_changeSortCommand = new MvxAsyncCommand(ChangeSort));

        private IMvxCommand<AllMortgageOffersItemViewModel> _openBankOffersCommand;
        public IMvxCommand<AllMortgageOffersItemViewModel> OpenBankOffersCommand => _openBankOffersCommand ?? (_openBankOffersCommand =
            new MvxAsyncCommand<AllMortgageOffersItemViewModel>(OpenBankOffers));

        private IMvxCommand _changeMortgageFilterCommand;
        public IMvxCommand ChangeMortgageFilterCommand => _changeMortgageFilterCommand ?? (_changeMortgageFilterCommand = new SafeAsyncCommand(ChangeMortgageFilter));
        #endregion

        public AllMortgageOffersViewModel(ISearchObjectsManager searchObjectsManager, IPreferencesProvider preferencesProvider, IMvxMessenger messenger)
        {
            _searchObjectsManager = searchObjectsManager;
            _preferencesProvider = preferencesProvider;
            _messenger = messenger;
        }

        /// <summary>
        /// MvvmCross calls this before Prepare(args) and Initialize, so the filter is in place
        /// before the first load.
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();

            _mortgageSelectionFilter = _preferencesProvider.GetFilterSettings(BuildingType.New).MortgageSelection;
        }

        /// <summary>
        /// Subtitle set here also goes into the share text and into the bank page's args.
        /// </summary>
        public void Prepare(AllMortgageOffersArgs args)
        {
            _flatId = args.FlatId;
            _buildingId = args.BuildingId;

            Subtitle = args.SubTitle;

            _immediatelyGoToBankId = args.ImmediatelyGoToBankId;
            _immediatelyGoToOfferId = args.ImmediatelyGoToOfferId;
        }

        public override void DoSubscribe()
        {
            base.DoSubscribe();

            // The token is stored because disposing it in DoUnsubscribe ends the subscription.
            _filterChangesMessageToken = _messenger.Subscribe<FiltersChangedMessage>(OnMortgageSelectionFilterChanged);
        }

        private void OnMortgageSelectionFilterChanged(FiltersChangedMessage message)
        {
            // A message without filter settings yields a null filter, which is compared and, if
            // different, stored like any other value.
            var currentMortgageFilter = message.FilterSettings?.MortgageSelection;

            // When the mortgage part is unchanged, the list is not reloaded for changes elsewhere
            // in the filter settings.
            if (_mortgageSelectionFilter.Equal(currentMortgageFilter))
            {
                return;
            }

            _mortgageSelectionFilter = currentMortgageFilter;

            LoadAllOffers();
        }

        public override void DoUnsubscribe()
        {
            base.DoUnsubscribe();

            _filterChangesMessageToken?.Dispose();
        }

        public override async Task Initialize()
        {
            // The load must finish first, because the deep-link lookup searches AllOffers and only
            // the load fills it.
            await LoadAllOffers();

            await OpenBankOffersImmediatelyIfNeeded();
        }

        private async Task OpenBankOffersImmediatelyIfNeeded()
        {
            if (_immediatelyGoToBankId == null)
            {
                return;
            }

            // A bank id that is not in the loaded list is ignored without any message.
            var bankOffers = AllOffers.FirstOrDefault(allOffers => allOffers.BankId == _immediatelyGoToBankId.Value);

            if (bankOffers == null)
            {
                return;
            }

            await OpenBankOffers(bankOffers);
        }

        private async Task LoadAllOffers()
        {
            // Loading is set before the intercepted call and cleared after it returns, including
            // the case where neither id is set.
            Loading = true;

            await ExceptionInterceptor.Intercept(async () =>
            {
                AllMortgageOffersEntity allMortgageOffersEntity;

                // The flat id wins when both ids are set. With neither, the lambda returns early
                // and AllOffers and _pdfUrl keep their previous contents.
                if (_flatId != null)
                {
                    allMortgageOffersEntity = await _searchObjectsManager.GetAllMortgageOffersByFlat(_flatId.Value, _mortgageSelectionFilter, SortEntity);
                }
                else if (_buildingId != null)
                {
                    allMortgageOffersEntity = await _searchObjectsManager.GetAllMortgageOffersByBuilding(_buildingId.Value, _mortgageSelectionFilter, SortEntity);
                }
                else
                {
                    return;
                }

                _pdfUrl = allMortgageOffersEntity.PdfUrl;

                // Select is lazy: the item view models are created when SwitchTo enumerates the
                // sequence, which replaces the list's contents with one item per bank group.
                var viewModels = allMortgageOffersEntity.AllOffers.Select((AllBankMortgageOffersEntity bankOffersEntity) =>
                {
                    return new AllMortgageOffersItemViewModel(bankOffersEntity);
                });

                AllOffers.SwitchTo(viewModels);
            });

            Loading = false;
        }

        private async Task OnShare()
        {
            // Builds a heading line, the subtitle, the local date formatted dd.MM.yyyy, and
            // finally the PDF link with no trailing newline.
            var sb = new StringBuilder();

            sb.AppendLine("Подходящие ипотечные программы для")
                .AppendLine(Subtitle)
                .AppendLine($"Дата составления: {DateTime.Now:dd.MM.yyyy}")
                .Append(_pdfUrl);

            var message = new ShareTextRequest
            {
                Text = sb.ToString(),
                Title = "Поделиться"
            };

            // Xamarin.Essentials opens the platform share sheet with this text and sheet title.
            await Share.RequestAsync(message);
        }

        private async Task ChangeSort()
        {
            // The sort page receives the current sort and returns the chosen one. The result is
            // stored and the list is reloaded every time, even if the sort did not change.
            var sort = await NavigationService.Navigate<MortgageOffersSort.MortgageOffersSortListViewModel, MortgageOffersSortEntity, MortgageOffersSortEntity>(SortEntity);

            SortEntity = sort;

            await LoadAllOffers();
        }

        private async Task OpenBankOffers(AllMortgageOffersItemViewModel allMortgageOffersItem)
        {
            // The bank page gets the same target ids, filter and sort as this list, so its offers
            // match. It returns its own sort when it closes.
            var navArgs = new BankMortgageOffersArgs(_flatId, _buildingId, allMortgageOffersItem.BankId, _mortgageSelectionFilter, SortEntity)
            {
                SubTitle = Subtitle
            };

            var changedSort = await NavigationService.Navigate<BankMortgageOffersViewModel, BankMortgageOffersArgs, MortgageOffersSortEntity>(navArgs);

            // Compares by sort type and direction, not by reference. The null-conditionals make
            // two null sorts count as equal, so an unchanged type and direction skips the reload,
            // while a null sort against a returned sort triggers one.
            if (SortEntity?.SortType == changedSort?.SortType && SortEntity?.IsAscending == changedSort?.IsAscending)
            {
                return;
            }

            SortEntity = changedSort;

            await LoadAllOffers();
        }

        private async Task ChangeMortgageFilter()
        {
            // A null result from the filter page is treated as no change.
            var changedFilter = await NavigationService.Navigate<MortgageSelectionViewModel, MortgageSelectionEntity, MortgageSelectionEntity>(_mortgageSelectionFilter);

            if (changedFilter == null)
            {
                return;
            }

            // The list is not reloaded here. It reloads only if a FiltersChangedMessage with a
            // different mortgage filter comes back through the subscription.
            FilterSettingsHelper.ChangeGlobalMortgageSelectionFilterAndRaise(changedFilter);
        }
    }
}
