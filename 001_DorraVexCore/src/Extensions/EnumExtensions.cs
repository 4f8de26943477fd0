using System;
using System.ComponentModel;
using System.Reflection;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Resources;

namespace DorraVex.Core.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The value's [Description] text, e.g. "pantry" for PropertyType.Storage; a value without
        /// one gives its member name.
        /// </summary>
        public static string GetDescriptionValue(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attribute = field?.GetCustomAttribute<DescriptionAttribute>();

            return attribute?.Description ?? value.ToString();
        }

        /// <summary>
        /// The server's id of a status: its position in StatusType, except that Prodana is 1 and
        /// Packet is 8, as the screens compare ids ("1" is a sold flat, "6" Tochka, the price on
        /// request). None has no id and gives -1. NumberExtensions.ToStatusType reads it back.
        /// </summary>
        public static int ToIntId(this StatusType statusType)
        {
            switch (statusType)
            {
                case StatusType.Active:
                    return 0;
                case StatusType.Prodana:
                    return 1;
                case StatusType.Pereustupka:
                    return 2;
                case StatusType.Aktsiya:
                    return 3;
                case StatusType.UstupkaInvestora:
                    return 4;
                case StatusType.UstupkaUrlitsa:
                    return 5;
                case StatusType.Tochka:
                    return 6;
                case StatusType.Bron:
                    return 7;
                case StatusType.Packet:
                    return 8;
                case StatusType.Vzaloge:
                    return 9;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// The stage name as the server spells it: the keys of the stage options and the deals'
        /// Stage values. Also the deals screen title.
        /// </summary>
        public static string ToRussianString(this StageType stageType)
        {
            switch (stageType)
            {
                case StageType.AllStages:
                    return "Все этапы";
                case StageType.Show:
                    return "Показ";
                case StageType.Booking:
                    return "Бронирование";
                case StageType.Request:
                    return "Заявка на ипотеку";
                case StageType.Contract:
                    return "Запись на договор";
                case StageType.Commission:
                    return "Выплата комиссии";
                default:
                    throw new ArgumentOutOfRangeException(nameof(stageType), stageType, null);
            }
        }

        /// <summary>
        /// The field name sent as "sort" to the search and deals requests; it is the name of the
        /// field in the server's replies.
        /// </summary>
        public static string ToRestString(this SortType sortType)
        {
            switch (sortType)
            {
                case SortType.Price:
                    return "totalcost";
                case SortType.DateCompletion:
                    return "date_completion";
                case SortType.Floor:
                    return "floor";
                case SortType.Area:
                    return "area_all";
                case SortType.Name:
                    return "title";
                case SortType.ClientFIO:
                    return "client_name";
                case SortType.Object:
                    return "object_title";
                case SortType.DealCost:
                    return "price";
                case SortType.Stage:
                    return "stage";
                default:
                    throw new ArgumentOutOfRangeException(nameof(sortType), sortType, null);
            }
        }

        /// <summary>
        /// The caption of an extra filter on the "more filters" screen.
        /// </summary>
        public static string ToLocalizedString(this MoreFiltersType moreFiltersType)
        {
            switch (moreFiltersType)
            {
                case MoreFiltersType.MilitaryMortage:
                    return AppStrings.MilitaryMortgageString;
                case MoreFiltersType.Subsidies:
                    return AppStrings.SubsidiesString;
                case MoreFiltersType.BusinessClass:
                    return AppStrings.BusinessClassFilter;
                case MoreFiltersType.WithParking:
                    return AppStrings.WithParkingFilter;
                case MoreFiltersType.Business:
                    return AppStrings.ForBusinessFilter;
                case MoreFiltersType.Carlift:
                    return AppStrings.CarLift;
                case MoreFiltersType.FamilyCarPlace:
                    return AppStrings.FamilyCarPlaceFilter;
                default:
                    throw new ArgumentOutOfRangeException(nameof(moreFiltersType), moreFiltersType, null);
            }
        }
    }
}
