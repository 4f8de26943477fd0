/*
 * Lists payment-form choices as title/value pairs, pairing localized titles with fixed codes for
 * full payment, mortgage and installment.
 */
using System.Collections.Generic;

namespace DorraVex.Core.ViewModels.Cabinet.Reservations.Data
{
    public class ReservationPaymentForm : ReservationTypeBase
    {
        public const string PaymentFormFull = "full";
        public const string PaymentFormInstallment = "installment";
        public const string PaymentFormMortgage = "mortgage";

        public ReservationPaymentForm(string title, string value) : base(title, value)
        {
        }

        /// <summary>
        /// Builds a new list on every call, so a caller can change it without affecting others;
        /// items come in the order full, mortgage, installment, unlike the order of the constants
        /// above.
        /// </summary>
        public static IList<ReservationTypeBase> GetPaymentForm()
        {
            return new List<ReservationTypeBase>
                   {
                       new ReservationPaymentForm(Resources.AppStrings.ReservationPaymentFormFull, PaymentFormFull),
                       new ReservationPaymentForm(Resources.AppStrings.ReservationPaymentFormMortgage, PaymentFormMortgage),
                       new ReservationPaymentForm(Resources.AppStrings.ReservationPaymentFormInstallment, PaymentFormInstallment)
                   };
        }
    }
}
