/*
 * Holds one early payment for display: the raw date, rate, amount and flags, plus strings for the
 * date, amount and type that are formatted once in the constructor.
 */
using System;
using DorraVex.Core.Extensions;

namespace DorraVex.Core.ViewModels.MortgageCalculator
{
    public class EarlyPayItemViewModel
    {
        public string DateString { get; }
        public string AmountString { get; }
        public string TypeString { get; }

        public bool IsPercents { get; }
        public bool IsMinTerm { get; }

        public float Rate { get; }
        public int Payment { get; }

        public DateTime Date { get; }

        public EarlyPayItemViewModel(DateTime date, float rate, int payment, bool isPercent, bool isMinTerm)
        {
            DateString = date.ToString("MM.yyyy");
            // Percent entries show the rate with a percent sign, and all others show the payment
            // as a cost followed by the ruble sign.
            AmountString = isPercent ? $"{rate}%" : payment.ToCostString() + " ₽";

            // A positive rate with a zero payment gets the rate-change label, and any other entry
            // is labelled by whether it shortens the term or the payment.
            if (rate > 0 & payment == 0)
            { 
                TypeString = "Изменение\nставки";
            }
            else
            {
                TypeString = isMinTerm ? "Уменьшение\nсрока" : "Уменьшение\nплатежа";
            }

            IsPercents = isPercent;
            IsMinTerm = isMinTerm;
            Rate = rate;
            Payment = payment;
            Date = date;
        }
    }
}
