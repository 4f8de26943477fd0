/*
 * Turns a sort option into Russian display strings built from the constant fragments below.
 * GetSortText gives a sentence-style description and accepts null, while GetSortTitle gives a
 * short label with an order hint in parentheses. Both switch on SortType and throw
 * ArgumentOutOfRangeException for any value other than Rate, Payment and Cost.
 */
using System;
using DorraVex.Core.ViewModels.MortgageSelection;
using MortgageOffersSort = DorraVex.Core.ViewModels.MortgageSelection.MortgageOffersSort;

namespace DorraVex.Core.Data.Entity.MortgageSelection
{
    public static class MortgageOffersSortEntityExtensions
    {
        private const string SortedBy = "Отсортированно по";
        private const string ByAscending = "возрастанию";
        private const string ByDescending = "убыванию";
        private const string ByRate = "ставки";
        private const string ByPayment = "платежа";
        private const string ByCost = "цены";

        /// <summary>
        /// Equals what GetSortText builds for Rate ascending: SortedBy, ByAscending and ByRate
        /// joined by single spaces.
        /// </summary>
        private const string DefaultSortText = "Отсортированно по возрастанию ставки";

        private const string RateText = "По ставке";
        private const string PaymentText = "По платежу";
        private const string CostText = "По цене";

        private const string LessFirst = "сначала меньше";
        private const string MoreFirst = "сначала больше";
        private const string CheaperFirst = "сначала дешевле";
        private const string ExpensiveFirst = "сначала дороже";


        /// <summary>
        /// A null entity returns DefaultSortText, so having no sort reads the same as Rate
        /// ascending. Otherwise the text is the prefix, then the direction, then the criterion,
        /// joined by spaces; for example, Cost descending gives SortedBy, ByDescending and ByCost
        /// in that order.
        /// </summary>
        public static string GetSortText(this MortgageOffersSortEntity entity)
        {
            if (entity == null)
            {
                return DefaultSortText;
            }

            string sortType;
            switch (entity.SortType)
            {
                case MortgageOffersSort.MortgageOffersSortType.Rate:
                    sortType = ByRate; break;
                case MortgageOffersSort.MortgageOffersSortType.Payment:
                    sortType = ByPayment; break;
                case MortgageOffersSort.MortgageOffersSortType.Cost:
                    sortType = ByCost; break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(entity.SortType), entity.SortType, null);
            }

            var orderType = entity.IsAscending ? ByAscending : ByDescending;
            return SortedBy + " " + orderType + " " + sortType;
        }


        /// <summary>
        /// The order hint depends on the criterion: Rate uses LessFirst or MoreFirst, while Payment
        /// and Cost share CheaperFirst or ExpensiveFirst. The result is the title, a space and the
        /// hint in parentheses; for example, Payment descending gives PaymentText + " (" +
        /// ExpensiveFirst + ")".
        /// </summary>
        public static string GetSortTitle(this MortgageOffersSortEntity entity)
        {
            string sortType;
            string orderType;

            switch (entity.SortType)
            {
                case MortgageOffersSort.MortgageOffersSortType.Rate:
                    sortType = RateText;
                    orderType = entity.IsAscending ? LessFirst : MoreFirst;
                    break;
                case MortgageOffersSort.MortgageOffersSortType.Payment:
                    sortType = PaymentText;
                    orderType = entity.IsAscending ? CheaperFirst : ExpensiveFirst;
                    break;
                case MortgageOffersSort.MortgageOffersSortType.Cost:
                    sortType = CostText;
                    orderType = entity.IsAscending ? CheaperFirst : ExpensiveFirst;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(entity.SortType), entity.SortType, null);
            }

            return sortType + " (" + orderType + ")";
        }
    }
}
