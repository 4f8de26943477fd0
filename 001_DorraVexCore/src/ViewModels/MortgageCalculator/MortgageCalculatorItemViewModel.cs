/*
 * Display row for one month of the mortgage payment schedule, built from a
 * MortgageCalculatorItemEntity. The constructor formats the month name and four money amounts
 * once. Three observable flags choose which early-payment icon the row shows, and ShowArrowIcon is
 * derived from them, so it is true only when none of the three is set. IsOddInTable carries the
 * row's parity as the caller passes it.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using DorraVex.Core.Data.Entity.MortgageCalculator;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.MortgageCalculator
{
    public sealed class MortgageCalculatorItemViewModel : BasePageModel, IMortgageCalculatorItem
    {
        public string MonthString { get; }
        public string PaymentString { get; }
        public string PercentString { get; }
        public string CreditReduceString { get; }
        public string CreditLeftString { get; }

        public bool IsOddInTable { get; }

        private bool _showMinPayIcon;
        public bool ShowMinPayIcon
        {
            get => _showMinPayIcon;
            set
            {
                // ShowArrowIcon has no backing field, so each flag setter raises its change notice
                // by hand to keep bound views in step.
                SetProperty(ref _showMinPayIcon, value);
                RaisePropertyChanged(nameof(ShowArrowIcon));
            }
        }

        private bool _showMinTermIcon;
        public bool ShowMinTermIcon
        {
            get => _showMinTermIcon;
            set
            {
                SetProperty(ref _showMinTermIcon, value);
                RaisePropertyChanged(nameof(ShowArrowIcon));
            }
        }
        private bool _showPercentIcon;
        public bool ShowPercentIcon
        {
            get => _showPercentIcon;
            set
            {
                SetProperty(ref _showPercentIcon, value);
                RaisePropertyChanged(nameof(ShowArrowIcon));
            }
        }

        public DateTime MonthDateTime { get; }

        public bool ShowArrowIcon => !ShowMinPayIcon
                                     && !ShowMinTermIcon
                                     && !ShowPercentIcon;

        public MortgageCalculatorItemViewModel(MortgageCalculatorItemEntity entity, bool isOdd)
        {
            // The month name comes from the ru-RU culture whatever the device locale is, and is
            // then passed through FirstCharToUpper.
            MonthString = entity.Date.ToString("MMMM", CultureInfo.CreateSpecificCulture("ru-RU")).FirstCharToUpper();
            PaymentString = entity.Payment.ToFullCostString();
            PercentString = entity.PercentPayment.ToFullCostString();
            CreditReduceString = entity.CreditPayment.ToFullCostString();
            CreditLeftString = entity.CreditLeft.ToFullCostString();

            // Icon flags are copied only when the entity has an early payment. Without one, all
            // three are false, so ShowArrowIcon is true.
            if (entity.HasEarlyPayment)
            {
                ShowMinPayIcon = entity.IsMinPayment;
                ShowMinTermIcon = entity.IsMinTerm;
                ShowPercentIcon = entity.IsChangeRate;
            }
            else
            {
                ShowMinPayIcon = false;
                ShowMinTermIcon = false;
                ShowPercentIcon = false;
            }
   
            IsOddInTable = isOdd;

            MonthDateTime = entity.Date;
        }
    }
}
