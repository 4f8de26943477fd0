using System;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;

namespace DorraVex.Core.Helpers
{
    /// <summary>
    /// A count with its noun in the Russian form the number takes: 1 квартира, 3 квартиры,
    /// 5 квартир, 21 квартира, 12 квартир. The "Devided" forms group the digits by thousands:
    /// "12 345 квартир".
    /// </summary>
    public static class PropertyEndingsTitleHelper
    {
        public static string GetFlatForm(int count) => GetForm(count, AppStrings.FlatFormOne, AppStrings.FlatFormFew, AppStrings.FlatFormMany);

        public static string GetFlatFormDevided(int count) => GetDevidedForm(count, AppStrings.FlatFormOne, AppStrings.FlatFormFew, AppStrings.FlatFormMany);

        public static string GetPlacementForm(int count) => GetForm(count, AppStrings.PlacementFormOne, AppStrings.PlacementFormFew, AppStrings.PlacementFormMany);

        public static string GetPlacementFormDevided(int count) => GetDevidedForm(count, AppStrings.PlacementFormOne, AppStrings.PlacementFormFew, AppStrings.PlacementFormMany);

        /// <summary>
        /// Car places counted as places: "5 мест".
        /// </summary>
        public static string GetPlaceForm(int count) => GetForm(count, AppStrings.PlaceFormOne, AppStrings.PlaceFormFew, AppStrings.PlaceFormMany);

        public static string GetPlaceFormDevided(int count) => GetDevidedForm(count, AppStrings.PlaceFormOne, AppStrings.PlaceFormFew, AppStrings.PlaceFormMany);

        /// <summary>
        /// Car places with their full name: "5 машино-мест".
        /// </summary>
        public static string GetParkingForm(int count) => GetForm(count, AppStrings.ParkingFormOne, AppStrings.ParkingFormFew, AppStrings.ParkingFormMany);

        public static string GetStorageForm(int count) => GetForm(count, AppStrings.StorageFormOne, AppStrings.StorageFormFew, AppStrings.StorageFormMany);

        public static string GetStorageFormDevided(int count) => GetDevidedForm(count, AppStrings.StorageFormOne, AppStrings.StorageFormFew, AppStrings.StorageFormMany);

        public static string GetMonthForm(int count) => GetForm(count, AppStrings.MonthFormOne, AppStrings.MonthFormFew, AppStrings.MonthFormMany);

        public static string GetRecordForm(int count) => GetForm(count, AppStrings.RecordFormOne, AppStrings.RecordFormFew, AppStrings.RecordFormMany);

        public static string GetStatusForm(int count) => GetForm(count, AppStrings.StatusFormOne, AppStrings.StatusFormFew, AppStrings.StatusFormMany);

        /// <summary>
        /// Formats the count with the template of its form; each template has a {0} for the
        /// count, e.g. "{0} минут", "{0} минута", "{0} минуты".
        /// </summary>
        public static string GetSomethingForm(int count, string manyTemplate, string oneTemplate, string fewTemplate)
        {
            return string.Format(SelectForm(count, oneTemplate, fewTemplate, manyTemplate), count);
        }

        private static string GetForm(int count, string one, string few, string many) => $"{count} {SelectForm(count, one, few, many)}";

        private static string GetDevidedForm(int count, string one, string few, string many) =>
            $"{count.ToCostString()} {SelectForm(count, one, few, many)}";

        /// <summary>
        /// One for 1, 21, 101; few for 2-4, 22-24; many for 0, 5-20, 25-30 and the teens.
        /// </summary>
        private static string SelectForm(int count, string one, string few, string many)
        {
            var lastTwo = Math.Abs(count) % 100;
            var last = lastTwo % 10;

            if (lastTwo >= 11 && lastTwo <= 14)
                return many;
            if (last == 1)
                return one;
            if (last >= 2 && last <= 4)
                return few;

            return many;
        }
    }
}
