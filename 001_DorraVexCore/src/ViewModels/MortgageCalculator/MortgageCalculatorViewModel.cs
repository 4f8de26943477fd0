using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.DTO.MortgageCalculator;
using DorraVex.Core.Data.Entity.MortgageCalculator;
using DorraVex.Core.Data.Managers.MortgageCalculator;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.MortgageCalculator
{
    /// <summary>
    /// Input page of the mortgage calculator: estate price, initial payment, term in months, rate
    /// and an optional bank programme that fills in the rate. Every change recalculates a short
    /// preview; Calculate opens the payment schedule, and the early repayments edited there are
    /// kept here for the next calculation.
    /// </summary>
    public class MortgageCalculatorViewModel : BasePageModel, IMvxViewModel<MortgageCalculatorInitialArgs>
    {
        private const int MaxCreditTerm = 360;
        private const float MaxRate = 100;

        #region -- Fields --

        private readonly IMortgageCalculatorManager _mortgageCalculatorManager;

        /// <summary>
        /// The schedule screen gets this very list and edits it in place.
        /// </summary>
        private readonly List<EarlyPayItemViewModel> _earlyPays = new List<EarlyPayItemViewModel>();

        /// <summary>
        /// Cancelled by each change, so that only the latest preview request updates the page.
        /// </summary>
        private CancellationTokenSource _previewCancellation;

        private int? _sum;
        private int? _initialPayment;
        private int? _creditTerm;
        private float? _rate;
        private string _rateString;

        private BankEntity _bank;
        private BaseBankProgramEntity _program;

        private string _monthlyPaymentString;
        private string _creditSumString;
        private string _percentSumString;
        private string _paymentsSumString;

        private ISafeAsyncCommand _selectBankCommand;
        private ISafeAsyncCommand _selectProgramCommand;
        private ISafeAsyncCommand _calculateCommand;
        private IMvxCommand<EarlyPayItemViewModel> _removeEarlyPayCommand;

        #endregion

        #region -- Properties --

        public override string Title => AppStrings.MortgageCalculator;

        /// <summary>
        /// Estate price in roubles, shown with group separators; an empty or zero text clears it.
        /// </summary>
        public string SumString
        {
            get => _sum > 0 ? _sum.Value.ToCostString() : string.Empty;
            set => SetSum(ParseCost(value));
        }

        /// <summary>
        /// Initial payment in roubles; empty means none.
        /// </summary>
        public string InitialPaymentString
        {
            get => _initialPayment > 0 ? _initialPayment.Value.ToCostString() : string.Empty;
            set => SetInitialPayment(ParseCost(value));
        }

        /// <summary>
        /// Credit term in months.
        /// </summary>
        public string CreditTermString
        {
            get => _creditTerm > 0 ? _creditTerm.Value.ToString() : string.Empty;
            set => SetCreditTerm(int.TryParse(value, out var creditTerm) && creditTerm != 0 ? creditTerm : (int?)null);
        }

        /// <summary>
        /// Rate in percent, kept as typed; a comma is read as the decimal separator.
        /// </summary>
        public string RateString
        {
            get => _rateString;
            set
            {
                if (!SetProperty(ref _rateString, value))
                {
                    return;
                }

                _rate = ParseRate(value);

                RaisePropertyChanged(nameof(RateError));
                UpdatePreview();
            }
        }

        public string SumError => GetSumError();

        public string InitialPaymentError => GetInitialPaymentError();

        public string CreditTermError => GetCreditTermError();

        public string RateError => GetRateError();

        public string BankName => _bank?.Name ?? string.Empty;

        public string ProgramName => _program?.Name ?? string.Empty;

        /// <summary>
        /// Payment of the first month of the preview schedule.
        /// </summary>
        public string MonthlyPaymentString
        {
            get => _monthlyPaymentString;
            set => SetProperty(ref _monthlyPaymentString, value);
        }

        public string CreditSumString
        {
            get => _creditSumString;
            set => SetProperty(ref _creditSumString, value);
        }

        public string PercentSumString
        {
            get => _percentSumString;
            set => SetProperty(ref _percentSumString, value);
        }

        public string PaymentsSumString
        {
            get => _paymentsSumString;
            set => SetProperty(ref _paymentsSumString, value);
        }

        /// <summary>
        /// Early repayments and rate changes from the schedule screen, in date order.
        /// </summary>
        public MvxObservableCollection<EarlyPayItemViewModel> EarlyPays { get; } = new MvxObservableCollection<EarlyPayItemViewModel>();

        public bool HasEarlyPays => EarlyPays.Any();

        #endregion

        #region -- Commands --

        public ISafeAsyncCommand SelectBankCommand => _selectBankCommand ??= new SafeAsyncCommand(SelectBank);

        public ISafeAsyncCommand SelectProgramCommand => _selectProgramCommand ??= new SafeAsyncCommand(SelectProgram);

        public ISafeAsyncCommand CalculateCommand => _calculateCommand ??= new SafeAsyncCommand(Calculate);

        public IMvxCommand<EarlyPayItemViewModel> RemoveEarlyPayCommand => _removeEarlyPayCommand ??= new MvxCommand<EarlyPayItemViewModel>(RemoveEarlyPay);

        #endregion

        public MortgageCalculatorViewModel(IMortgageCalculatorManager mortgageCalculatorManager)
        {
            _mortgageCalculatorManager = mortgageCalculatorManager;
        }

        /// <summary>
        /// Not called when the page is opened without arguments, e.g. from the mortgage menu.
        /// </summary>
        public void Prepare(MortgageCalculatorInitialArgs parameter)
        {
            if (parameter?.Sum > 0)
            {
                SetSum(parameter.Sum);
            }
        }

        #region -- Input --

        private void SetSum(int? sum)
        {
            _sum = sum;

            RaisePropertyChanged(nameof(SumString));
            RaisePropertyChanged(nameof(SumError));
            // The initial payment is checked against the price.
            RaisePropertyChanged(nameof(InitialPaymentError));
            UpdatePreview();
        }

        private void SetInitialPayment(int? initialPayment)
        {
            _initialPayment = initialPayment;

            RaisePropertyChanged(nameof(InitialPaymentString));
            RaisePropertyChanged(nameof(InitialPaymentError));
            UpdatePreview();
        }

        private void SetCreditTerm(int? creditTerm)
        {
            _creditTerm = creditTerm;

            RaisePropertyChanged(nameof(CreditTermString));
            RaisePropertyChanged(nameof(CreditTermError));
            UpdatePreview();
        }

        private static int? ParseCost(string costString)
        {
            // Zero counts as "not entered", so the field clears instead of holding 0.
            if (costString.IsNullOrEmpty() || !costString.TryParseCostInt(out var cost) || cost == 0)
            {
                return null;
            }

            return cost;
        }

        /// <summary>
        /// Reads "7,5", "7.5" and "7.5 %" alike; anything else gives null.
        /// </summary>
        private static float? ParseRate(string rateString)
        {
            if (rateString.IsNullOrEmpty())
            {
                return null;
            }

            var normalized = rateString.Replace(',', '.').Replace("%", string.Empty).Trim();

            return float.TryParse(normalized, NumberStyles.Float, CultureInfo.InvariantCulture, out var rate)
                ? rate
                : (float?)null;
        }

        // The field errors stay empty while a field is empty; GetFirstError adds the "not given"
        // messages when the user asks for a calculation.

        private string GetSumError()
        {
            return _sum < 0 ? AppStrings.SumNegativeError : string.Empty;
        }

        private string GetInitialPaymentError()
        {
            if (_initialPayment < 0)
            {
                return AppStrings.InitialPaymentNegativeError;
            }

            // With the whole price paid up front there is nothing left to borrow.
            if (_initialPayment > 0 && _sum > 0 && _initialPayment >= _sum)
            {
                return AppStrings.InitialPaymentTooLargeError;
            }

            return string.Empty;
        }

        private string GetCreditTermError()
        {
            if (_creditTerm < 0)
            {
                return AppStrings.CreditTermNegativeError;
            }

            if (_creditTerm > MaxCreditTerm)
            {
                return string.Format(AppStrings.CreditTermTooLargeFormat, MaxCreditTerm);
            }

            return string.Empty;
        }

        private string GetRateError()
        {
            if (_rateString.IsNullOrEmpty())
            {
                return string.Empty;
            }

            if (_rate == null)
            {
                return AppStrings.RateWrongFormat;
            }

            if (_rate <= 0)
            {
                return AppStrings.RateNotPositiveError;
            }

            if (_rate > MaxRate)
            {
                return string.Format(AppStrings.RateTooLargeFormat, MaxRate);
            }

            return string.Empty;
        }

        /// <summary>
        /// The first problem in field order, or an empty string when a calculation can run.
        /// </summary>
        private string GetFirstError()
        {
            if (_sum == null)
            {
                return AppStrings.InputPropertyCost;
            }

            if (_creditTerm == null)
            {
                return AppStrings.InputCreditTerm;
            }

            if (_rateString.IsNullOrEmpty())
            {
                return AppStrings.InputRate;
            }

            return new[] { SumError, InitialPaymentError, CreditTermError, RateError }
                .FirstOrDefault(error => error.IsNotNullNorEmpty()) ?? string.Empty;
        }

        private MortgageCalculatorRequestDto CreateDto()
        {
            return new MortgageCalculatorRequestDto
            {
                Sum = _sum.Value,
                InitialPayRub = _initialPayment ?? 0,
                TermMonth = _creditTerm.Value,
                Rate = _rate.Value,
                NewConditions = Enumerable.Empty<MortgageNewConditionDto>(),
                NeedPdfLink = false
            };
        }

        #endregion

        #region -- Preview --

        /// <summary>
        /// Recalculates the figures for the current input without early repayments; the schedule
        /// screen shows them with early repayments applied. The setters do not await it; incomplete
        /// or wrong input, or no connection, clears the figures.
        /// </summary>
        private async Task UpdatePreview()
        {
            _previewCancellation?.Cancel();
            _previewCancellation = new CancellationTokenSource();
            var cancellationToken = _previewCancellation.Token;

            if (GetFirstError().IsNotNullNorEmpty() || !Connectivity.NetworkAccess.HasConnection())
            {
                ShowPreview(null);
                return;
            }

            await ExceptionInterceptor.Intercept(async () =>
            {
                MortgageCalculatorEntity entity;
                try
                {
                    entity = await _mortgageCalculatorManager.Calculate(CreateDto(), cancellationToken);
                }
                catch (OperationCanceledException)
                {
                    return;
                }

                // A later change has started its own request, so this answer is already stale.
                if (!cancellationToken.IsCancellationRequested)
                {
                    ShowPreview(entity);
                }
            });
        }

        private void ShowPreview(MortgageCalculatorEntity entity)
        {
            var firstMonth = entity?.Items?.FirstOrDefault();

            // A zero sum is shown as an empty string rather than as a zero amount, as on the
            // schedule screen.
            MonthlyPaymentString = firstMonth != null ? firstMonth.Payment.ToFullCostWithRubleString() : string.Empty;
            CreditSumString = entity?.CreditSum > 0 ? entity.CreditSum.ToFullCostWithRubleString() : string.Empty;
            PercentSumString = entity?.PercentsSum > 0 ? entity.PercentsSum.ToFullCostWithRubleString() : string.Empty;
            PaymentsSumString = entity?.FullSum > 0 ? entity.FullSum.ToFullCostWithRubleString() : string.Empty;
        }

        #endregion

        #region -- Bank programme --

        private async Task SelectBank()
        {
            if (!Connectivity.NetworkAccess.HasConnection())
            {
                Dialog.Alert(AppStrings.NoInternetConnectionMessage, null, AppStrings.Ok);
                return;
            }

            IReadOnlyList<BankEntity> banks;
            Loading = true;
            try
            {
                banks = await _mortgageCalculatorManager.GetBankListAsync();
            }
            finally
            {
                Loading = false;
            }

            if (banks.IsNullOrEmpty())
            {
                Dialog.Alert(AppStrings.NoBanksMessage, null, AppStrings.Ok);
                return;
            }

            var options = banks
                .Select(bank => new ActionSheetOption(bank.Name, () => SetBank(bank)))
                .ToList();

            Dialog.ActionSheet(new ActionSheetConfig
            {
                Title = AppStrings.BankSelection,
                Options = options,
                Cancel = new ActionSheetOption(AppResources.Cancel)
            });
        }

        /// <summary>
        /// Another bank drops the chosen programme, which belongs to the previous bank; the rate
        /// stays as it is.
        /// </summary>
        private void SetBank(BankEntity bank)
        {
            if (_bank?.Id != bank.Id)
            {
                _program = null;
                RaisePropertyChanged(nameof(ProgramName));
            }

            _bank = bank;
            RaisePropertyChanged(nameof(BankName));
        }

        private async Task SelectProgram()
        {
            if (_bank == null)
            {
                Dialog.Alert(AppStrings.SelectBankFirst, null, AppStrings.Ok);
                return;
            }

            if (!Connectivity.NetworkAccess.HasConnection())
            {
                Dialog.Alert(AppStrings.NoInternetConnectionMessage, null, AppStrings.Ok);
                return;
            }

            var bank = _bank;

            IReadOnlyList<BaseBankProgramEntity> programs;
            Loading = true;
            try
            {
                programs = await _mortgageCalculatorManager.GetBankProgramListAsync(bank.Id);
            }
            finally
            {
                Loading = false;
            }

            if (programs.IsNullOrEmpty())
            {
                Dialog.Alert(AppStrings.NoMortgageProgramsMessage, null, AppStrings.Ok);
                return;
            }

            // The rate text is shown as the server sends it, e.g. "от 5,3 %".
            var options = programs
                .Select(program => new ActionSheetOption(
                    program.Rate.IsNullOrEmpty() ? program.Name : $"{program.Name}, {program.Rate}",
                    async () => await ExceptionInterceptor.Intercept(() => SetProgram(bank, program))))
                .ToList();

            Dialog.ActionSheet(new ActionSheetConfig
            {
                Title = bank.Name,
                Options = options,
                Cancel = new ActionSheetOption(AppResources.Cancel)
            });
        }

        /// <summary>
        /// The programme's lowest rate becomes the calculation rate. It comes from the full
        /// programme, or from the list row when the full programme has none that reads as a number.
        /// </summary>
        private async Task SetProgram(BankEntity bank, BaseBankProgramEntity program)
        {
            _program = program;
            RaisePropertyChanged(nameof(ProgramName));

            BankProgramEntity fullProgram;
            Loading = true;
            try
            {
                fullProgram = await _mortgageCalculatorManager.GetBankProgramAsync(bank.Id, program.Id);
            }
            finally
            {
                Loading = false;
            }

            var rate = ParseRate(fullProgram?.RateRubFrom) ?? ParseRate(program.Rate);
            if (rate > 0)
            {
                RateString = rate.Value.ToString(CultureInfo.InvariantCulture);
            }
        }

        #endregion

        #region -- Schedule --

        private async Task Calculate()
        {
            var error = GetFirstError();
            if (error.IsNotNullNorEmpty())
            {
                Dialog.Alert(error, null, AppStrings.Ok);
                return;
            }

            var args = new MortgageCalculatorNavigationArgs
            {
                Sum = _sum.Value,
                InitialPayRub = _initialPayment ?? 0,
                Term = _creditTerm.Value,
                Rate = _rate.Value,
                EarlyPays = _earlyPays
            };

            await NavigationService.Navigate<MortgageCalculatorResultViewModel, MortgageCalculatorNavigationArgs, IEnumerable<EarlyPayItemViewModel>>(args);

            // The schedule screen changes _earlyPays itself, and a plain back gives no result, so
            // the rows are rebuilt from the list rather than from the returned value.
            ShowEarlyPays();
        }

        private void RemoveEarlyPay(EarlyPayItemViewModel earlyPay)
        {
            _earlyPays.Remove(earlyPay);
            ShowEarlyPays();
        }

        private void ShowEarlyPays()
        {
            EarlyPays.ReplaceWith(_earlyPays.OrderBy(earlyPay => earlyPay.Date).ToList());
            RaisePropertyChanged(nameof(HasEarlyPays));
        }

        #endregion
    }
}
