/*
 * Backs a mortgage search filter screen with four numeric fields (initial payment, monthly
 * payment, credit term and rate), each bindable both as a number and as text, plus bank and
 * mortgage-type selections. Prepare seeds the fields from an incoming MortgageSelectionEntity, and
 * Initialize then loads bounds from the search manager that replace the hard-coded defaults. Every
 * field is written through a private Set* method, which stores the backing value and raises change
 * notifications for the value, its text form and its error message. Bank and type choices come
 * from child list screens opened through NavigationService. ApplyCommand closes the screen with a
 * new entity, while CloseAsync closes it with null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Entity.MortgageCalculator;
using DorraVex.Core.Data.Entity.MortgageSelection;
using DorraVex.Core.Data.Managers.MortgageCalculator;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.MortgageCalculator;
using DorraVex.Core.ViewModels.MortgageCalculator.Items;
using DorraVex.Core.ViewModels.MortgageSelection.MortgageType;

namespace DorraVex.Core.ViewModels.MortgageSelection
{
    public class MortgageSelectionViewModel : BasePageModel, IMvxViewModel<MortgageSelectionEntity, MortgageSelectionEntity>
    {
        private const int DefaultMinInitialPayment = 100000;
        private const int DefaultMinMonthlyPayment = 1000;
        private const int DefaultMinTermInMonths = 0;
        private static readonly decimal DefaultMinRate = 0.01m;

        private const int DefaultMaxMonthlyPayment = 100000;
        private const int DefaultMaxInitialPayment = 100000000;
        private const int DefaultMaxTermInMonths = 360;
        private static readonly decimal DefaultMaxRate = 100m;

        /// <summary>
        /// Granularity for the numeric setters: InitialPayment and MonthlyPayment truncate to a
        /// multiple of their step, and Rate rounds to a whole multiple of RateStep.
        /// </summary>
        private const int InitialPaymentStep = 100000;
        private const int MonthlyPaymentStep = 1000;
        private static readonly decimal RateStep = 1m;

        private readonly ISearchObjectsManager _searchObjectsManager;
        private readonly IMortgageCalculatorManager _mortgageCalculatorManager;

        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        public override string Title => AppStrings.MortgageSearch;
        
        private MortgageSelectionMinMaxEntity _minMaxEntity;
        
        private MortgageSelectionMinMaxEntity MinMaxEntity 
        { 
            get => _minMaxEntity;
            set
            {
                _minMaxEntity = value;
                
                RaisePropertyChanged(nameof(MinInitialPayment));
                RaisePropertyChanged(nameof(MaxInitialPayment));
                
                RaisePropertyChanged(nameof(MinMonthlyPayment));
                RaisePropertyChanged(nameof(MaxMonthlyPayment));
                
                RaisePropertyChanged(nameof(MinCreditTerm));
                RaisePropertyChanged(nameof(MaxCreditTerm));
                
                RaisePropertyChanged(nameof(MinRate));
                RaisePropertyChanged(nameof(MaxRate));
                
                RaisePropertyChanged(nameof(InitialPaymentError));
                RaisePropertyChanged(nameof(MonthlyPaymentError));
                RaisePropertyChanged(nameof(CreditTermError));
                RaisePropertyChanged(nameof(RateError));
            }
        }

        public int MinInitialPayment
            => MinMaxEntity?.MinInitialPayment ?? DefaultMinInitialPayment;

        public int MinMonthlyPayment
            => MinMaxEntity?.MinMonthlyPayment ?? DefaultMinMonthlyPayment;

        public int MinCreditTerm
            => MinMaxEntity?.MinTermInMonths ?? DefaultMinTermInMonths;

        public decimal MinRate
            => MinMaxEntity?.MinRate ?? DefaultMinRate;

        public int MaxInitialPayment
            => MinMaxEntity?.MaxInitialPayment ?? DefaultMaxInitialPayment;

        public int MaxMonthlyPayment
            => MinMaxEntity?.MaxMonthlyPayment ?? DefaultMaxMonthlyPayment;

        public int MaxCreditTerm
            => MinMaxEntity?.MaxTermInMonths ?? DefaultMaxTermInMonths;

        public decimal MaxRate
            => MinMaxEntity?.MaxRate ?? DefaultMaxRate;

        public string InitialPaymentError => GetInitialPaymentError();

        public string MonthlyPaymentError => GetMonthlyPaymentError();

        public string CreditTermError => GetCreditTermError();

        public string RateError => GetRateError();

        private int? _initialPayment;

        public int? InitialPayment
        {
            get => _initialPayment;
            set
            {
                // Integer division truncates to the step, e.g. 250000 becomes 200000. A null value
                // stays null here and skips the minimum check, because lifted comparisons with
                // null are false; this is how ClearAll empties the field.
                var initialPayment = value / InitialPaymentStep * InitialPaymentStep;

                // A value below the bound, e.g. 50000 truncated to 0, is raised to
                // MinInitialPayment, which is 100000 until bounds load.
                if (initialPayment < MinInitialPayment)
                {
                    initialPayment = MinInitialPayment;
                }

                SetInitialPayment(initialPayment);
            }
        }

        public string InitialPaymentString
        {
            get
            {
                var valueInt = _initialPayment ?? 0;
            
                // Zero or no value gives null so the entry shows blank; any other value is
                // formatted with ToCostString.
                return valueInt <= 0 ? null : valueInt.ToCostString();
            }
            set
            {
                // Text input is only parsed, not truncated to the step or raised to the minimum,
                // so an out-of-range entry is kept and reported through InitialPaymentError
                // instead.
                var initialPayment = ParseInitialPayment(value);
                
                SetInitialPayment(initialPayment);
            }
        }

        private int? _monthlyPayment;

        public int? MonthlyPayment
        {
            get => _monthlyPayment;
            set
            {
                // Same truncation as InitialPayment with a step of 1000, e.g. 1500 becomes 1000;
                // null stays null.
                var monthlyPayment = value / MonthlyPaymentStep * MonthlyPaymentStep;

                if (monthlyPayment < MinMonthlyPayment)
                {
                    monthlyPayment = MinMonthlyPayment;
                }

                SetMonthlyPayment(monthlyPayment);
            }
        }

        public string MonthlyPaymentString
        {
            get
            {
                var valueInt = _monthlyPayment ?? 0;

                // Unlike InitialPaymentString, an empty value yields string.Empty rather than
                // null.
                return valueInt == 0 ? string.Empty : valueInt.ToCostString();
            }
            set
            {
                var monthlyPayment = ParseMonthlyPayment(value);

                SetMonthlyPayment(monthlyPayment);
            }
        }

        private int? _creditTerm;

        public int? CreditTerm
        {
            get => _creditTerm;
            // Credit term has no step or minimum adjustment; range problems show up only through
            // CreditTermError.
            set => SetCreditTerm(value);
        }

        public string CreditTermString
        {
            get
            {
                var valueInt = _creditTerm ?? 0;
            
                return valueInt == 0 ? string.Empty : valueInt.ToString();
            }
            set
            {
                var initialPayment = ParseCreditTerm(value);
                
                SetCreditTerm(initialPayment);
            }
        }

        private decimal? _rate;

        public decimal? Rate
        {
            get => _rate;
            set 
            {
                if (value == null)
                {
                    SetRate(null);
                    return;
                }

                // Math.Round on a decimal uses banker's rounding, so with a step of 1, 7.4 gives
                // 7, 7.5 gives 8 and 8.5 also gives 8.
                var roundedRate = Math.Round(value.Value / RateStep) * RateStep;

                // A rate that rounds to 0, e.g. 0.3, is lifted to MinRate, which is 0.01 by
                // default.
                if (roundedRate < MinRate)
                {
                    SetRate(MinRate);
                    return;
                }
                
                SetRate(roundedRate);
            }
        }

        private string _rateString;

        public string RateString
        {
            // Returns the stored text, either as the user typed it or as SetRate produced it,
            // passed through ReplaceCommaWithDot.
            get => _rateString?.ReplaceCommaWithDot();
            set
            {
                // SetProperty reports whether the text actually changed; unchanged text skips
                // reparsing and the extra notifications.
                if (!SetProperty(ref _rateString, value))
                {
                    return;
                }
                
                // The typed rate is stored exactly as parsed, without the rounding and minimum
                // that the Rate setter applies. _rateString is not rewritten, so the user's text
                // stays as entered. Unparseable text sets Rate to null.
                var rate = ParseRate(value);
                
                SetProperty(ref _rate, rate, nameof(Rate));
                
                RaisePropertyChanged(nameof(RateError));
            }
        }

        private IReadOnlyList<BankEntity> _selectedBanks;
        
        /// <summary>
        /// Bank names reach the view only through Banks, so each assignment re-raises that
        /// property.
        /// </summary>
        private IReadOnlyList<BankEntity> SelectedBanks 
        { 
            get => _selectedBanks;
            set
            {
                _selectedBanks = value;
                
                RaisePropertyChanged(nameof(Banks));
            }
        }

        public string Banks
        {
            get
            {
                const string delimiter = ", ";
                // Names are joined with ", "; a null or empty selection gives an empty string.
                return string.Join(delimiter, SelectedBanks?.Select(bank => bank.Name) ?? Enumerable.Empty<string>());
            }
        }
        
        private IReadOnlyList<MortgageTypeEntity> _selectedMortgageTypes;
        
        private IReadOnlyList<MortgageTypeEntity> SelectedMortgageTypes 
        { 
            get => _selectedMortgageTypes;
            set
            {
                _selectedMortgageTypes = value;
                
                RaisePropertyChanged(nameof(MortgageType));
            }
        }

        public string MortgageType
        {
            get
            {
                const string delimiter = ", ";
                return string.Join(delimiter, SelectedMortgageTypes?.Select(type => type.MortgageTypeName) ?? Enumerable.Empty<string>());
            }
        }
 
        private ISafeAsyncCommand _selectBanksCommand;

        /// <summary>
        /// Commands are created lazily on first access and reused after that.
        /// </summary>
        public ISafeAsyncCommand SelectBanksCommand => _selectBanksCommand ??= new SafeAsyncCommand(SelectBanks);
        
        private ISafeAsyncCommand _selectMortgageTypeCommand;

        public ISafeAsyncCommand SelectMortgageTypeCommand => _selectMortgageTypeCommand ??= new SafeAsyncCommand(SelectMortgageType);

        private IMvxCommand _clearAllCommand;

        public IMvxCommand ClearAllCommand => _clearAllCommand ??= new MvxCommand(ClearAll);

        private ISafeAsyncCommand _applyCommand;

        public ISafeAsyncCommand ApplyCommand => _applyCommand ??= new SafeAsyncCommand(ApplyFilter);

        public MortgageSelectionViewModel(
            ISearchObjectsManager searchObjectsManager,
            IMortgageCalculatorManager mortgageCalculatorManager)
        {
            _searchObjectsManager = searchObjectsManager;
            _mortgageCalculatorManager = mortgageCalculatorManager;
        }

        /// <summary>
        /// MvvmCross calls this with the current filter before Initialize, and a null parameter
        /// leaves every field empty. Values go straight to the Set* methods, so they are not
        /// truncated to steps or raised to minimums.
        /// </summary>
        public void Prepare(MortgageSelectionEntity parameter)
        {
            if (parameter == null)
            {
                return;
            }
            
            SetInitialPayment(parameter.InitialPayment);
            SetMonthlyPayment(parameter.MonthlyPayment);
            SetCreditTerm(parameter.CreditTerm);
            SetRate(parameter.Rate);
            
            SelectedBanks = parameter.Banks;
            SelectedMortgageTypes = parameter.MortgageTypes;
        }

        
        /// <summary>
        /// Runs LoadDataCommand from the base page model.
        /// </summary>
        public override Task Initialize() => LoadDataCommand.ExecuteAsync();

        public override async Task LoadDataAsync()
        {
            Loading = true;

            // Assigning through the property rather than the field re-evaluates every bound and
            // error message against the loaded limits.
            MinMaxEntity = await _searchObjectsManager.GetMortgageMinMaxValues();

            Loading = false;
        }

        private int? ParseInitialPayment(string initialPaymentString)
        {
            // Empty text, text that TryParseCostInt rejects, and zero all map to null, so 0 never
            // reaches the field from text input.
            if (initialPaymentString.IsNullOrEmpty() 
                || !initialPaymentString.TryParseCostInt(out var initialPayment) 
                || initialPayment == 0)
            {
                return null;
            }
            
            return initialPayment;
        }

        private int? ParseMonthlyPayment(string monthlyPaymentString)
        {
            if (monthlyPaymentString.IsNullOrEmpty()
                || !monthlyPaymentString.TryParseCostInt(out var monthlyPayment)
                || monthlyPayment == 0)
            {
                return null;
            }

            return monthlyPayment;
        }

        private int? ParseCreditTerm(string creditTermString)
        {
            if (creditTermString.IsNullOrEmpty()
                || !int.TryParse(creditTermString, out var creditTerm)
                || creditTerm == 0)
            {
                return null;
            }

            return creditTerm;
        }
        
        /// <summary>
        /// Unlike the integer parsers, this accepts zero; only empty or unparseable text gives
        /// null.
        /// </summary>
        private decimal? ParseRate(string rateString)
        {
            return rateString.IsNullOrEmpty() || !rateString.TryParseDecimal(out var rate)
                ? (decimal?)null
                : rate;
        }

        private void SetInitialPayment(int? newInitialPayment)
        {
            _initialPayment = newInitialPayment;
            
            RaisePropertyChanged(nameof(InitialPayment));
            RaisePropertyChanged(nameof(InitialPaymentString));
            RaisePropertyChanged(nameof(InitialPaymentError));
        }
        
        private void SetMonthlyPayment(int? newMonthlyPayment)
        {
            _monthlyPayment = newMonthlyPayment;
            
            RaisePropertyChanged(nameof(MonthlyPayment));
            RaisePropertyChanged(nameof(MonthlyPaymentString));
            RaisePropertyChanged(nameof(MonthlyPaymentError));
        }

        private void SetCreditTerm(int? newCreditTerm)
        {
            _creditTerm = newCreditTerm;
            
            RaisePropertyChanged(nameof(CreditTerm));
            RaisePropertyChanged(nameof(CreditTermString));
            RaisePropertyChanged(nameof(CreditTermError));
        }

        private void SetRate(decimal? newRate)
        {
            _rate = newRate;
            // Keeps the text in step with the numeric value. decimal.ToString follows the current
            // culture, and the RateString getter then passes the result through
            // ReplaceCommaWithDot.
            _rateString = newRate?.ToString();

            RaisePropertyChanged(nameof(Rate));
            RaisePropertyChanged(nameof(RateString));
            RaisePropertyChanged(nameof(RateError));
        }
        
        private string GetInitialPaymentError()
        {
            // Zero counts as no input. A null value also falls through to string.Empty, because
            // comparisons with null are false. With the default bounds, 150000000 gets the maximum
            // message and 50000 gets the minimum one.
            if (InitialPayment == 0)
            {
                return string.Empty;
            }
            
            if (InitialPayment > MaxInitialPayment)
            {
                return $"Значение должно быть меньше {MaxInitialPayment.ToCostString()}";
            }
            
            if (InitialPayment < MinInitialPayment)
            {
                return $"Значение должно быть больше {MinInitialPayment.ToCostString()}";
            }

            return string.Empty;
        }
        
        private string GetMonthlyPaymentError()
        {
            if (MonthlyPayment == 0)
            {
                return string.Empty;
            }
            
            if (MonthlyPayment > MaxMonthlyPayment)
            {
                return $"Значение должно быть меньше {MaxMonthlyPayment.ToCostString()}";
            }
            
            if (MonthlyPayment < MinMonthlyPayment)
            {
                return $"Значение должно быть больше {MinMonthlyPayment.ToCostString()}";
            }

            return string.Empty;
        }
        
        private string GetCreditTermError()
        {
            if (CreditTerm == 0)
            {
                return string.Empty;
            }
            
            if (CreditTerm > MaxCreditTerm)
            {
                return $"Значение должно быть меньше {MaxCreditTerm}";
            }
            
            if (CreditTerm < MinCreditTerm)
            {
                return $"Значение должно быть больше {MinCreditTerm}";
            }

            return string.Empty;
        }

        private string GetRateError()
        {
            // Rate treats null, not zero, as no input, so a typed 0 is still checked and, being
            // below the default MinRate of 0.01, reports the minimum.
            if (Rate == null)
            {
                return string.Empty;
            }

            if (Rate > MaxRate)
            {
                return $"Значение должно быть меньше {MaxRate}";
            }
            
            if (Rate < MinRate)
            {
                return $"Значение должно быть больше {MinRate}";
            }

            return string.Empty;
        }

        private async Task SelectBanks()
        {
            // The current selection is wrapped as item view models and passed to
            // BankListViewModel. A null result keeps the selection unchanged, and any other list,
            // even an empty one, replaces it.
            var selectedBanks = SelectedBanks?.Select(
                bankEntity => new BankItemViewModel(bankEntity.Id, bankEntity.Logo, bankEntity.Name))
                               ?? Enumerable.Empty<BankItemViewModel>();
            
            var viewModel = selectedBanks.ToList();

            var result = await NavigationService.Navigate<BankListViewModel, List<BankItemViewModel>, List<BankItemViewModel>>(viewModel);

            if (result == null)
            {
                return;
            }

            // The rebuilt entities carry only Id and Name; Logo from the earlier BankEntity is not
            // copied back.
            SelectedBanks = result.Select(bankViewModel => new BankEntity()
            {
                Id = bankViewModel.BankId,
                Name = bankViewModel.Text
            }).ToList();
        }

        private async Task SelectMortgageType()
        {
            // An empty or null selection is sent as an empty list, which makes
            // MortgageTypeListViewModel preselect every type.
            var selectedMortgageTypes = SelectedMortgageTypes?.Select(
                type => new MortgageTypeItemViewModel(type.MortgageTypeId, type.MortgageTypeName))
                               ?? Enumerable.Empty<MortgageTypeItemViewModel>();
            
            var viewModel = selectedMortgageTypes.ToList();

            var result = await NavigationService.Navigate<MortgageTypeListViewModel, List<MortgageTypeItemViewModel>, List<MortgageTypeItemViewModel>>(viewModel);

            if (result == null)
            {
                return;
            }

            // MortgageTypeListViewModel returns an empty list when all types or no types are
            // checked; both cases are stored as null, so MortgageType shows an empty string.
            if (result.Count == 0)
            {
                SelectedMortgageTypes = null;
                return;
            }
            
            SelectedMortgageTypes = result.Select(viewModel => new MortgageTypeEntity(viewModel.MortgageTypeId, viewModel.Text)).ToList();
        }

        private void ClearAll()
        {
            // These assignments go through the public setters. Assigning null bypasses the step
            // and minimum logic, and RateString = string.Empty parses to a null Rate. If the text
            // is already empty, SetProperty stops early, and the empty text already implies a null
            // Rate.
            InitialPayment = null;
            MonthlyPayment = null;
            CreditTerm = null;
            RateString = string.Empty;
            SelectedBanks = null;
            SelectedMortgageTypes = null;
        }

        private Task ApplyFilter()
        {
            // Packages the current values and selections as the screen's result.
            var result = new MortgageSelectionEntity(
                InitialPayment, 
                MonthlyPayment, 
                CreditTerm, 
                Rate,
                SelectedBanks, 
                SelectedMortgageTypes);

            return NavigationService.Close(this, result);
        }

        /// <summary>
        /// Closes with a null result, so the caller receives no MortgageSelectionEntity.
        /// </summary>
        public override Task CloseAsync()
            => NavigationService.Close<MortgageSelectionEntity>(this, null);
    }
}
