/*
 * Immutable mortgage search filter with optional payment, term and rate values and with bank and
 * mortgage-type lists. Its extensions test whether a filter is in its default state and compare
 * two filters field by field.
 */
using System.Collections.Generic;
using DorraVex.Core.Data.Entity.MortgageCalculator;
using DorraVex.Core.Data.Entity.MortgageSelection;
using DorraVex.Core.Extensions;
using System.Linq;

namespace DorraVex.Core.Data.Entity
{
    public class MortgageSelectionEntity
    {
        public int? InitialPayment { get; }
        public int? MonthlyPayment { get; }
        public int? CreditTerm { get; }
        public decimal? Rate { get; }
        public IReadOnlyList<BankEntity> Banks { get; }
        public IReadOnlyList<MortgageTypeEntity> MortgageTypes { get; }

        /// <summary>
        /// Null or zero payments and term count as default, but any Rate, even 0, makes the filter
        /// non-default; both lists must be null or empty. Example: CreditTerm 0, Rate null and
        /// empty Banks give true.
        /// </summary>
        public bool IsDefault => InitialPayment.GetValueOrDefault() == 0 &&
                                 MonthlyPayment.GetValueOrDefault() == 0 &&
                                 CreditTerm.GetValueOrDefault() == 0 &&
                                 !Rate.HasValue &&
                                 MortgageTypes.IsNullOrEmpty() &&
                                 Banks.IsNullOrEmpty();

        public MortgageSelectionEntity(int? initialPayment,
            int? monthlyPayment,
            int? creditTerm,
            decimal? rate,
            IReadOnlyList<BankEntity> banks,
            IReadOnlyList<MortgageTypeEntity> mortgageTypes)
        {
            InitialPayment = initialPayment;
            MonthlyPayment = monthlyPayment;
            CreditTerm = creditTerm;
            Rate = rate;
            Banks = banks;
            MortgageTypes = mortgageTypes;
        }
    }

    /// <summary>
    ///     Extension class for <see cref="MortgageSelectionEntity" />.
    /// </summary>
    public static class MortgageSelectionEntityExtensions
    {
        /// <summary>
        ///     Extension method to determine whether or not entity is null or had the default value.
        /// </summary>
        /// <param name="entity"><see cref="MortgageSelectionEntity" />entity that may be null.</param>
        /// <returns><c>true</c> if entity is null or IsDefault else <c>false</c>.</returns>
        public static bool IsNullOrDefault(this MortgageSelectionEntity entity) => entity?.IsDefault ?? true;

        /// <summary>
        /// Checks if entities are identical.
        /// </summary>
        /// <param name="leftEntity">The left entity.</param>
        /// <param name="rightEntity">The right entity.</param>
        public static bool Equal(this MortgageSelectionEntity leftEntity, MortgageSelectionEntity rightEntity)
        {
            // These local functions are declared before the null checks but called only after
            // them, so leftEntity and rightEntity are non-null inside.
            bool MortgageTypesEquals()
            {
                var leftMortgageTypes = leftEntity.MortgageTypes;
                var rightMortgageTypes = rightEntity.MortgageTypes;

                if (leftMortgageTypes == null && rightMortgageTypes == null)
                {
                    return true;
                }

                if (leftMortgageTypes == null || rightMortgageTypes == null)
                {
                    return false;
                }

                // Ids are compared in order, so the same types in a different order count as
                // unequal. A null list never equals an empty one, although IsDefault treats both
                // as default.
                var leftMortgageTypesIds = leftMortgageTypes.Select(bank => bank.MortgageTypeId);
                var rightMortgageTypesIds = rightMortgageTypes.Select(bank => bank.MortgageTypeId);

                return leftMortgageTypesIds.SequenceEqual(rightMortgageTypesIds);
            }

            bool BanksEquals()
            {
                var leftBanks = leftEntity.Banks;
                var rightBanks = rightEntity.Banks;

                if (leftBanks == null && rightBanks == null)
                {
                    return true;
                }

                if (leftBanks == null || rightBanks == null)
                {
                    return false;
                }

                // Bank lists are compared by Id sequence, with the same order-sensitive and
                // null-versus-empty rules as mortgage types.
                var leftBanksIds = leftBanks.Select(bank => bank.Id);
                var rightBanksIds = rightBanks.Select(bank => bank.Id);

                return leftBanksIds.SequenceEqual(rightBanksIds);
            }

            if (leftEntity == null && rightEntity == null)
            {
                return true;
            }

            if (leftEntity == null || rightEntity == null)
            {
                return false;
            }

            // Nullable values use lifted equality, so two nulls are equal and null differs from 0.
            // Because && short-circuits, the list comparisons run only after every scalar matches.
            // Example: InitialPayment null against 0 returns false.
            return leftEntity.InitialPayment == rightEntity.InitialPayment &&
                   leftEntity.MonthlyPayment == rightEntity.MonthlyPayment &&
                   leftEntity.CreditTerm == rightEntity.CreditTerm &&
                   leftEntity.Rate == rightEntity.Rate &&
                   MortgageTypesEquals() &&
                   BanksEquals();
        }
    }
}
