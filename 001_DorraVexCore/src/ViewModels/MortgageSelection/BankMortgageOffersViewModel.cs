/*
 * Shows one bank's mortgage offers for either a flat or a building as a list of preformatted rows.
 * Navigation first passes its arguments to Prepare, then Initialize loads the offers through the
 * search-objects manager and wraps each one in a row view model. Changing the sort opens a sort
 * picker, keeps its result and reloads the list. Closing hands the current sort back to the
 * caller. Sharing sends the subtitle, today's date and the PDF link from the last load.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Commands;
using DorraVex.Core.Common;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Entity.MortgageSelection;
using DorraVex.Core.Data.Entity.MortgageSelection.BankOffers;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Helpers;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Services.Dialogs;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.MortgageSelection.MortgageOffersSort;
using DorraVex.Core.ViewModels.NavigationArgs.MortgageSelection;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.MortgageSelection
{
    /// <summary>
    /// One offer row; every display string is formatted once in the constructor, and a missing
    /// source value becomes "-".
    /// </summary>
    public class BankMortgageOfferItemViewModel : SimpleViewModel
    {
        readonly DorraVex.Core.Services.Dialogs.IBottomSheetService _bottomSheetService;

        IMvxCommand _openInfoDialogCommand;

        public string ProgramName { get; set; }

        public string ProgramType { get; set; }

        public string Description { get; set; }

        public string ApartmentPrice { get; set; }

        public string InitialPayment { get; set; }

        public string MonthlyPayment { get; set; }

        public string Rate { get; set; }

        public string TermInMonths { get; set; }

        public string SubsidyPeriod { get; set; }

        public bool ShowDeveloperCalculatorInfo { get; set; }

        public IMvxCommand OpenInfoDialogCommand => _openInfoDialogCommand ?? (_openInfoDialogCommand = new MvxCommand(OpenInfoDialog));

        /// <summary>
        /// initialPayment comes from the whole response rather than from the offer entity, so every
        /// row built from one load shows the same initial payment.
        /// </summary>
        public BankMortgageOfferItemViewModel(DorraVex.Core.Services.Dialogs.IBottomSheetService bottomSheetService, BankMortgageOfferEntity entity, int? initialPayment)
        {
            _bottomSheetService = bottomSheetService;

            ProgramName = entity.ProgramName;
            ProgramType = entity.ProgramType;
            Description = entity.Description;
            ApartmentPrice = entity.MortgagePayment != null ? $"{entity.MortgagePayment.Value.ToCostString()} {Constants.RubleSymbol}" : "-";
            InitialPayment = initialPayment != null ? $"{initialPayment.Value.ToCostString()} {Constants.RubleSymbol}" : "-";
            MonthlyPayment = entity.MonthlyPayment != null ? $"{entity.MonthlyPayment.Value.ToCostString()} {Constants.RubleSymbol}" : "-";
            // Uses one decimal place in Russian culture, so a rate of 7.34 is shown as "7,3 %".
            Rate = entity.MinRate != null ? $"{entity.MinRate.Value.ToString("F1", CultureHelper.RuCulture)} %" : "-";
            TermInMonths = entity.TermInMonths != null ? PropertyEndingsTitleHelper.GetMonthForm(entity.TermInMonths.Value) : "-";
            SubsidyPeriod = "-";
        }

        void OpenInfoDialog()
        {
            // The sheet has an empty title and the offer description as its body.
            _bottomSheetService.ShowInfoBottomSheet(string.Empty, Description);
        }
    }

    public class BankMortgageOffersViewModel :
        BasePageModel,
        IMvxViewModel<BankMortgageOffersArgs, MortgageOffersSortEntity>,
        IMvxViewModelResult<MortgageOffersSortEntity>
    {
        readonly DorraVex.Core.Services.Dialogs.IBottomSheetService _bottomSheetService;
        readonly ISearchObjectsManager _searchObjectsManager;

        int? _flatId;
        int? _buildingId;
        int _bankId;
        MortgageSelectionEntity _mortgageSelectionFilter;
        MortgageOffersSortEntity _sortEntity;

        string _pdfUrl;
        string _bankLogoUrl;

        ISafeAsyncCommand _shareCommand;

        /// <summary>
        /// Satisfies the IMvxViewModelResult contract; nothing in this class sets or awaits it.
        /// </summary>
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        /// <summary>
        /// Raises the change itself so that bindings refresh when the title is set from loaded
        /// data.
        /// </summary>
        public override string Title
        {
            get => base.Title;
            set
            {
                base.Title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }

        public string BankLogoUrl
        {
            get => _bankLogoUrl;
            set => SetProperty(ref _bankLogoUrl, value);
        }

        public MvxObservableCollection<BankMortgageOfferItemViewModel> BankOffers { get; } = new MvxObservableCollection<BankMortgageOfferItemViewModel>();

        public ISafeAsyncCommand ShareCommand => _shareCommand ?? (_shareCommand = new SafeAsyncCommand(OnShare));

        IMvxCommand _changeSortCommand;
        public IMvxCommand ChangeSortCommand => _changeSortCommand ?? (_changeSortCommand = new MvxAsyncCommand(ChangeSort));

        public BankMortgageOffersViewModel(DorraVex.Core.Services.Dialogs.IBottomSheetService bottomSheetService, ISearchObjectsManager searchObjectsManager)
        {
            _bottomSheetService = bottomSheetService;
            _searchObjectsManager = searchObjectsManager;
        }

        /// <summary>
        /// Must run before Initialize, because LoadBankOffers reads these ids, the filter and the
        /// sort; values are stored exactly as passed.
        /// </summary>
        public void Prepare(BankMortgageOffersArgs parameter)
        {
            _flatId = parameter.FlatId;
            _buildingId = parameter.BuildingId;
            _bankId = parameter.BankId;
            _mortgageSelectionFilter = parameter.MortgageSelectionFilter;
            _sortEntity = parameter.SortEntity;
            Subtitle = parameter.SubTitle;
        }

        public override Task Initialize()
        {
            return LoadBankOffers();
        }

        /// <summary>
        /// Used for the first load and after every sort change. Loading is cleared after the
        /// interceptor returns, so it resets even when the call inside throws.
        /// </summary>
        async Task LoadBankOffers()
        {
            Loading = true;
            await ExceptionInterceptor.Intercept(async () =>
            {
                BankMortgageOffersEntity entity = null;
                // The flat id takes precedence when both ids are set. With neither, the early
                // return leaves the previous offers, title and PDF link untouched.
                if (_flatId != null)
                {
                    entity = await _searchObjectsManager.GetBankMortgageOffersByFlat(_flatId.Value, _bankId, _mortgageSelectionFilter, _sortEntity);

                }
                else if (_buildingId != null)
                {
                    entity = await _searchObjectsManager.GetBankMortgageOffersByBuilding(_buildingId.Value, _bankId, _mortgageSelectionFilter, _sortEntity);
                }
                else
                    return;

                _pdfUrl = entity.PdfUrl;

                var firstOffer = entity.BankOffers.FirstOrDefault();
                // The title and logo come from the first offer, so an empty offer list sets both
                // to null.
                Title = firstOffer?.BankName;
                BankLogoUrl = firstOffer?.BankLogo;
                var initialPayment = entity.InitialPayment;
                // The Select is lazy and is evaluated when SwitchTo replaces the collection
                // contents with the new rows.
                var offersViewModels = entity.BankOffers.Select(bankOfferEntity => new BankMortgageOfferItemViewModel(_bottomSheetService, bankOfferEntity, initialPayment));
                BankOffers.SwitchTo(offersViewModels);
            });
            Loading = false;
        }

        async Task OnShare()
        {
            // Uses _pdfUrl from the last successful load; before any load, that line is empty.
            var shareText = new StringBuilder()
                .AppendLine("Подходящие ипотечные программы для")
                .AppendLine(Subtitle)
                .AppendLine($"Дата составления: {DateTime.Now:dd.MM.yyyy}")
                .AppendLine(_pdfUrl)
                .ToString();

            await Share.RequestAsync(new ShareTextRequest
            {
                Text = shareText,
                Title = "Поделиться"
            });
        }

        async Task ChangeSort()
        {
            // Whatever the picker returns replaces the stored sort, and the offers are always
            // reloaded afterwards, even if the sort did not change.
            var changedEntity = await NavigationService.Navigate<MortgageOffersSortListViewModel, MortgageOffersSortEntity, MortgageOffersSortEntity>(_sortEntity);
            _sortEntity = changedEntity;
            await LoadBankOffers();
        }

        public override Task CloseAsync()
        {
            // Returns the current sort as this screen's result, so the calling screen can reuse
            // the user's choice.
            return NavigationService.Close(this, _sortEntity);
        }
    }
}
