/*
 * Shows a mortgage payment schedule calculated by the mortgage calculator manager and lets the
 * user add, change or remove early payments on it. Prepare copies the navigation arguments into
 * fields, and Initialize then calls LoadData. LoadData builds a request from those fields, sends
 * it, and fills the summary strings, the year-grouped Items list, the PDF link and the change
 * note. Tapping a month row opens a bottom sheet whose callback edits the shared early-pay list
 * and reloads. CloseAsync hands that list back to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MvvmCross.ViewModels;
using MvvmCross;
using MvvmCross.Navigation;
using FluentValidation;
using Xamarin.Essentials;
using DorraVex.Core.Extensions;

using DorraVex.Core.Resources;
using MvvmCross.Commands;
using MvvmCross.Base;
using Newtonsoft.Json;
using DorraVex.Core.ViewModels.Abstractions;
using System.ComponentModel.DataAnnotations;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.Data.Managers.MortgageCalculator;
using DorraVex.Core.Helpers;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Services.Dialogs;
using DorraVex.Core.Data.DTO.MortgageCalculator;


namespace DorraVex.Core.ViewModels.MortgageCalculator
{
    /// <summary>
    /// The generic interface takes the calculator arguments as input and returns the edited
    /// early-pay list as the navigation result.
    /// </summary>
    public class MortgageCalculatorResultViewModel
        : BasePageModel
        , IMvxViewModel<MortgageCalculatorNavigationArgs, IEnumerable<EarlyPayItemViewModel>>
    {
        private readonly IMortgageCalculatorManager _mortgageCalculatorManager;

        #region Parameters       

        private int _sum;
        private int _initialPayRub;
        private int _initialTerm;
        private float _initialRate;
        /// <summary>
        /// Holds the list reference from Prepare rather than a copy, so AddEarlyPayItem edits the
        /// caller's list in place before CloseAsync returns it.
        /// </summary>
        private List<EarlyPayItemViewModel> _earlyPays;
        #endregion

        #region Fields
        /// <summary>
        /// Set by each successful LoadData; SharePDF does nothing while it is null or empty.
        /// </summary>
        private string _pdfLink;
        private string _creditSumString;
        public string CreditSumString
        {
            get
            {
                return _creditSumString;
            }
            set
            {
                SetProperty(ref _creditSumString, value);
            }
        }
        private string _percentSumString;
        public string PercentSumString
        {
            get
            {
                return _percentSumString;
            }
            set
            {
                SetProperty(ref _percentSumString, value);
            }
        }
        private string _paymentsSumString;
        public string PaymentsSumString
        {
            get
            {
                return _paymentsSumString;
            }
            set
            {
                SetProperty(ref _paymentsSumString, value);
            }
        }
        private string _earlyPaymentNote;
        public string EarlyPaymentNote
        {
            get
            {
                return _earlyPaymentNote;
            }
            set
            {
                SetProperty(ref _earlyPaymentNote, value);
            }
        }
        #endregion

        #region Properties
        public override string Title { get => AppStrings.MortgagePaymentsTable; }

        public override string Subtitle { get => AppStrings.MortgagePaymentsTableSubtitle; }

        /// <summary>
        /// Mixes MortgageCalculatorYearItem headers with MortgageCalculatorItemViewModel month rows
        /// in display order.
        /// </summary>
        public MvxObservableCollection<IMortgageCalculatorItem> Items { get; }
        private IMvxCommand<IMortgageCalculatorItem> _selectionChangedCommand;
        public IMvxCommand<IMortgageCalculatorItem> SelectionChangedCommand => _selectionChangedCommand ??= new MvxCommand<IMortgageCalculatorItem>(OnSelectionChangedExecute);
        private IMvxCommand _openInfoCommand;
        public IMvxCommand OpenInfoCommand => _openInfoCommand ??= new MvxCommand(OpenInfoBottomSheet);

        private IMvxCommand _shareCommand;
        public IMvxCommand ShareCommand => _shareCommand ??= new MvxAsyncCommand(SharePDF);
        #endregion

        public TaskCompletionSource<object> CloseCompletionSource { get; set; }
        #region Commands

        async Task SharePDF()
        {
            AnalyticsService.Report("page_mortgagegraphic_btn_Share");
            if (string.IsNullOrEmpty(_pdfLink))
                return;

            // Only month rows are kept, since year headers carry no payment, and each row's
            // payment text is parsed back into a number.
            var payments = (from i in Items where i is MortgageCalculatorItemViewModel select i as MortgageCalculatorItemViewModel).Select(calculatorItem => calculatorItem.PaymentString.ParseCostInt()).ToArray();
            string cost = _sum.ToString();
            string monthsCount = payments.Length.ToString();
            var (rate1, rate2) = GetRateRange();
            // A single value is shown when no early pay changes the rate; otherwise a span, e.g.
            // initial 8 with one early rate 7 gives "7 - 8".
            string rate = rate1 == rate2 ? $"{rate1}" : $"{rate1} - {rate2}";
            string initialPay = _initialPayRub.ToString();
            int minPay = payments.Min();
            int maxPay = payments.Max();
            // Equal payments collapse to one number; payments of 30000 and 31500 give "30000 -
            // 31500".
            string monthPay = minPay == maxPay ? $"{minPay}" : $"{minPay} - {maxPay}";

            var text = new StringBuilder()
               .AppendLine($"График платежей, рассчитанный для недвижимости:")
               .AppendLine($"стоимостью {cost} руб;")
               .AppendLine($"на срок {monthsCount} мес;")
               .AppendLine($"со ставкой {rate} %;")
               .AppendLine($"первоначальным взносом {initialPay} руб;")
               .AppendLine($"ежемесячным платежом: {monthPay} руб.")
               .AppendLine($"дата расчёта {DateTime.Today:dd.MM.yyyy}")
               .AppendLine(_pdfLink)
               .ToString();
            ShareTextRequest request = new ()
            {
                Text = text,
                Title = "Поделиться"
            };
            // Xamarin.Essentials Share opens the platform share sheet with the composed text.
            await Share.RequestAsync(request);
        }

        void OpenInfoBottomSheet()
        {
            AnalyticsService.Report("page_mortgagegraphic_btn_Info");
            Mvx.IoCProvider.Resolve<IBottomSheetService>().ShowInfoBottomSheet(AppStrings.Note, $"Расчеты в графике являются предварительными{'\n'}и носят исключительно информационный{'\n'}и ознакомительный характер");
        }

        /// <summary>
        /// Year headers are ignored. For a month row, any early pay in the same total-month number
        /// pre-fills the sheet. The value -1 for rate and payment marks that nothing exists yet.
        /// </summary>
        void OnSelectionChangedExecute(IMortgageCalculatorItem item)
        {
            if (item is not MortgageCalculatorItemViewModel viewModel)
                return;

            AnalyticsService.Report("page_mortgagegraphic_field_String");
            // Cleared on every selection so an earlier edit's month cannot cause a wrong removal
            // in AddEarlyPayItem.
            _previousMonthNumber = null;
            DateTime monthDateTime = viewModel.MonthDateTime;
            int monthNumber = monthDateTime.GetTotalMonths();
            var earlyPay = _earlyPays.FirstOrDefault(earlyPay => earlyPay.Date.GetTotalMonths() == monthNumber);
            int payment = -1;
            float rate = -1;
            bool isMinTerm = false;
            if (earlyPay.IsNotNull())
            {
                payment = earlyPay.Payment;
                rate = earlyPay.Rate;
                isMinTerm = earlyPay.IsMinTerm;
                // Remembers the month being edited, so the callback can tell whether the user
                // moved this early pay to a different date.
                _previousMonthNumber = monthNumber;
            }
            Mvx.IoCProvider.Resolve<IBottomSheetService>().ShowAddEarlyMortgagePaymentSheet(viewModel.MonthDateTime, AddEarlyPayItem, rate, payment, isMinTerm);
        }

        /// <summary>
        /// Month of the early pay opened for editing, or null when the sheet was opened for a month
        /// without one.
        /// </summary>
        int? _previousMonthNumber;
        /// <summary>
        /// Bottom-sheet callback that keeps at most one early pay per total-month number, then
        /// starts a reload so the schedule is recalculated with the new list.
        /// </summary>
        void AddEarlyPayItem(DateTime date, int payment, float rate, bool isMinTerm, bool remove)
        {
            int monthNumber = date.GetTotalMonths();
            int earlyPayIndex = _earlyPays.FindIndex(earlyPay => earlyPay.Date.GetTotalMonths() == monthNumber);
            if (remove)
            {
                // Removing a month that has no early pay leaves the list and schedule unchanged.
                if (earlyPayIndex == -1)
                    return;

                _earlyPays.RemoveAt(earlyPayIndex);
                LoadData();
                return;
            }
            // When an existing pay from month A is saved under month B, the entry at A is dropped
            // here, and any entry already at B is replaced below.
            if (_previousMonthNumber.HasValue && _previousMonthNumber != monthNumber)
            {
                int previousPayIndex = _earlyPays.FindIndex(item => item.Date.GetTotalMonths() == _previousMonthNumber);
                _earlyPays.RemoveAt(previousPayIndex);
            }
            // The fourth argument is computed as payment == 0, so a zero amount sets that flag.
            EarlyPayItemViewModel newPay = new(date, rate, payment, payment == 0, isMinTerm);
            _earlyPays.RemoveAll(earlyPay => earlyPay.Date.GetTotalMonths() == monthNumber);
            _earlyPays.Add(newPay);
            LoadData();
        }
        #endregion

        public MortgageCalculatorResultViewModel(IMortgageCalculatorManager mortgageCalculatorManager)
        {
            _mortgageCalculatorManager = mortgageCalculatorManager;

            Items = new MvxObservableCollection<IMortgageCalculatorItem>();
        }

        /// <summary>
        /// Runs before Initialize, so all fields used by CreateDto are set before the first
        /// LoadData.
        /// </summary>
        public void Prepare(MortgageCalculatorNavigationArgs parameter)
        {
            _sum = parameter.Sum;
            _initialPayRub = parameter.InitialPayRub;
            _initialTerm = parameter.Term;
            _initialRate = parameter.Rate;

            _earlyPays = parameter.EarlyPays;
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            await LoadData();
        }

        public async Task LoadData()
        {
            Loading = true;

            await ExceptionInterceptor.Intercept(async () =>
            {
                // Without a network connection only an alert is shown, and the previous results
                // stay on screen.
                if (!Connectivity.NetworkAccess.HasConnection())
                {
                    await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                    return;
                }

                var entity = await _mortgageCalculatorManager.Calculate(CreateDto());

                if (entity.IsNull())
                    return;

                // A zero total is shown as an empty string rather than a formatted zero amount.
                CreditSumString = entity.CreditSum != 0 ? entity.CreditSum.ToFullCostWithRubleString() : string.Empty;
                PercentSumString = entity.PercentsSum != 0 ? entity.PercentsSum.ToFullCostWithRubleString() : string.Empty;
                PaymentsSumString = entity.FullSum != 0 ? entity.FullSum.ToFullCostWithRubleString() : string.Empty;
                _pdfLink = entity.PdfLink;

                // When the response has no schedule rows, Items keeps its previous contents.
                if (entity.Items.IsNotNullNorEmpty())
                {
                    var items = new List<IMortgageCalculatorItem>();
                    int year = DateTime.Today.Year;
                    // The first header uses today's date. Another header is added whenever a row's
                    // year is later than the last one seen. Rows in years Y and Y+1 therefore give
                    // a header, Y rows, a header, then Y+1 rows.
                    items.Add(new MortgageCalculatorYearItem(DateTime.Today));
                    for (int i = 0; i < entity.Items.Count(); i++)
                    {
                        if (entity.Items[i].Date.Year > year)
                        {
                            year = entity.Items[i].Date.Year;
                            items.Add(new MortgageCalculatorYearItem(entity.Items[i].Date));
                        }
                        // The flag is true for even row indices 0, 2, 4 and so on, counted over
                        // schedule rows only, not headers.
                        MortgageCalculatorItemViewModel item = new(entity.Items[i], i % 2 == 0);
                        items.Add(item);
                    }

                    // The bound collection is replaced on the main thread because LoadData may
                    // continue on a background thread after the await.
                    InvokeOnMainThread(() =>
                    {
                        Items.ReplaceWith(items);
                    });
                }

                // Reset before rebuilding so notes from an earlier calculation do not accumulate.
                // A negative value flips the wording and shows its absolute value, e.g.
                // AmountReduced of -5000 reads as an increase of 5000.
                EarlyPaymentNote = string.Empty;
                if (entity.AmountReduced > 0)
                    EarlyPaymentNote += "Общая сумма кредита уменьшилась на " + entity.AmountReduced.ToFullCostWithRubleString() + ". ";
                else if (entity.AmountReduced < 0)
                    EarlyPaymentNote += "Общая сумма кредита увеличилась на " + (-entity.AmountReduced).ToFullCostWithRubleString() + ". ";
                if (entity.PeriodReduced > 0)
                    EarlyPaymentNote += "Срок кредита сократился на " + PropertyEndingsTitleHelper.GetMonthForm(entity.PeriodReduced) + ".";
                else if (entity.PeriodReduced < 0)
                    EarlyPaymentNote += "Срок кредита увеличился на " + PropertyEndingsTitleHelper.GetMonthForm(-entity.PeriodReduced) + ".";

            });
            // Reached after the intercepted block even when it returns early, because those
            // returns leave only the lambda.
            Loading = false;
        }

        public override async Task CloseAsync()
        {
            // Passes the current early-pay list as the result, including any edits made on this
            // screen.
            await NavigationService.Close(this, _earlyPays);
        }

        /// <summary>
        /// Builds the request from the original loan values plus one new condition per early pay.
        /// NeedPdfLink is set so the response can fill _pdfLink for sharing.
        /// </summary>
        MortgageCalculatorRequestDto CreateDto()
        {
            var dto = new MortgageCalculatorRequestDto()
            {
                InitialPayRub = _initialPayRub,
                TermMonth = _initialTerm,
                Rate = _initialRate,
                Sum = _sum,
                NewConditions = _earlyPays.Select(pay =>
                {
                    MortgageNewConditionDto dto = new MortgageNewConditionDto()
                    {
                        Month = pay.Date.GetTotalMonths(),
                        PrepaymentAmount = pay.Payment,
                        ConversionMethod = pay.IsMinTerm ? 2 : 1, 
                    };
                    // An early pay without its own rate inherits the rate in force before its
                    // month.
                    dto.NewRate = pay.Rate > 0 ? pay.Rate : GetRateForMonth(dto.Month);
                    return dto;
                }),
                NeedPdfLink = true
            };
            return dto;
        }

        /// <summary>
        /// Returns the rate of the latest earlier early pay that set one, or the initial rate if
        /// none did. Example: initial rate 8, pays at month 10 with rate 7 and month 20 with rate
        /// 0. Month 25 gives 7. Month 10 gives 8, because only months strictly before it count.
        /// </summary>
        float GetRateForMonth(int month)
        {
            return _earlyPays.OrderBy(earlyPay => earlyPay.Date.GetTotalMonths())
                        .TakeWhile(earlyPay => earlyPay.Date.GetTotalMonths() < month)
                        .LastOrDefault(earlyPay => earlyPay.Rate > 0)?
                        .Rate ?? _initialRate;
        }

        (float rate1, float rate2) GetRateRange()
        {
            // Gives the lowest and highest rate across the initial rate and every early pay with a
            // positive rate. Initial 8 with early rates 7 and 9 gives (7, 9). With no such pays,
            // both ends are the initial rate.
            var rates = _earlyPays.Where(earlyPay => earlyPay.Rate > 0).Select(earlyPay => earlyPay.Rate).ToArray();
            if (!rates.Any())
                return (_initialRate, _initialRate);

            var rate1 = Math.Min(rates.Min(), _initialRate);
            var rate2 = Math.Max(rates.Max(), _initialRate);
            return (rate1, rate2);
        }
    }
}
