/*
 * Offers the online and offline reservation choices as title/value pairs, each localized title
 * paired with a fixed code.
 */
using System.Collections.Generic;

namespace DorraVex.Core.ViewModels.Cabinet.Reservations.Data
{
    public class ReservationType : ReservationTypeBase
    {
        public const string PaymentTypeOnline = "online";
        public const string PaymentTypeOffline = "offline";

        public ReservationType(string title, string value) : base(title, value)
        {
        }

        /// <summary>
        /// Returns a fresh two-item list on each call, online first, so changes to it don't carry
        /// over.
        /// </summary>
        public static IList<ReservationTypeBase> GetReservationType()
        {
            return new List<ReservationTypeBase>
                   {
                       new ReservationType(Resources.AppStrings.ReservationTypeOnline, PaymentTypeOnline),
                       new ReservationType(Resources.AppStrings.ReservationTypeOffline, PaymentTypeOffline),
                   };
        }
    }
}
