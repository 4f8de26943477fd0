/*
 * Provides gender choices as title/value pairs: a fixed two-item list with localized titles, and a
 * parser that maps a gender string back to one of those pairs.
 */
using System.Collections.Generic;

namespace DorraVex.Core.ViewModels.Cabinet.Reservations.Data
{
    public class ReservationGenderType : ReservationTypeBase
    {
        public const string GenderMale = "м";
        public const string GenderFemale = "ж";

        public ReservationGenderType(string title, string value) : base(title, value)
        {
        }

        public static IList<ReservationTypeBase> GetGender()
        {
            return new List<ReservationTypeBase>
            {
                new ReservationGenderType(Resources.AppStrings.ReservationGenderMale, GenderMale),
                new ReservationGenderType(Resources.AppStrings.ReservationGenderFemale, GenderFemale),
            };
        }

        /// <summary>
        /// Only the first character is compared after upper-casing, so "Ж" or "жен" both map to
        /// female; null, empty or unmatched input returns null, and each call builds a new
        /// instance.
        /// </summary>
        public static ReservationGenderType Convert(string shortGender)
        {
            if (string.IsNullOrEmpty(shortGender))
            {
                return null;
            }

            if (shortGender.ToUpper()[0] == GenderMale.ToUpper()[0])
            {
                return new ReservationGenderType(Resources.AppStrings.ReservationGenderMale, GenderMale);
            }

            if (shortGender.ToUpper()[0] == GenderFemale.ToUpper()[0])
            {
                return new ReservationGenderType(Resources.AppStrings.ReservationGenderFemale, GenderFemale);
            }

            return null;
        }
    }
}
