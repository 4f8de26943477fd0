/*
 * Maps mortgage-calculator DTOs into entities. Bank and program records are copied field by field.
 * The calculator response is expanded into one item per payment-schedule row. Each row gets a date
 * derived from its numeric key and flags describing how the row was recalculated. Payments of the
 * kept rows are summed into a full total.
 */
using System.Collections.Generic;
using DorraVex.Core.Data.DTO.MortgageCalculator;
using DorraVex.Core.Data.Entity.MortgageCalculator;
using DorraVex.Core.Extensions;
using DorraVex.Core.Helpers;

namespace DorraVex.Core.Data.Mappers
{
    public static class MortgageCalculatorMapper
    {
        public static BankEntity Map(this BankDto dto)
        {
            return new BankEntity
            {
                Id = dto.Id,
                Name = dto.Name,
                Logo = dto.Logo,
                Text = dto.Text
            };
        }

        public static BaseBankProgramEntity Map(this BaseBankProgramDto dto)
        {
            return new BaseBankProgramEntity
            {
                Id = dto.Id,
                Name = dto.Name,
                Rate = dto.Rate,
                Pay = dto.Pay
            };
        }

        public static BankProgramEntity Map(this BankProgramDto dto)
        {
            return new BankProgramEntity
            {
                Id = dto.Id,
                Name = dto.Name,
                BankId = dto.BankId,
                RateRubFrom = dto.RateRubFrom,
                RateRubTo = dto.RateRubTo,
                MinPay = dto.MinPay,
                Period = dto.Period,
                AgeMin = dto.AgeMin,
                AgeMax = dto.AgeMax,
                MaxSumm = dto.MaxSumm
            };
        }

        public static MortgageCalculatorEntity Map(this MortgageCalculatorResponseDto dto)
        {
            // When the payment schedule is reported null or empty, a bare entity is returned.
            // Totals, the PDF link and the credit sum are then left at their defaults.
            if (dto.PaymentSchedule.IsNullOrEmpty())
                return new MortgageCalculatorEntity();

            double fullSum = 0;
            var totalEntity = new MortgageCalculatorEntity
            {
                PercentsSum = dto.SumPercents,
                AmountReduced = dto.AmountReduced,
                PeriodReduced = dto.PeriodReduced,
                PdfLink = dto.PdfLink
            };

            var totalItems = new List<MortgageCalculatorItemEntity>();
            // Rows keep the schedule's own enumeration order; nothing sorts them by month.
            foreach (var item in dto.PaymentSchedule)
            {
                // Keys that are not integers are skipped entirely, so they add neither an item nor
                // a payment to FullSum. Key "12" gives month 12, while "total" is dropped.
                if (!int.TryParse(item.Key, out int month))
                    continue;

                // The key is treated as a total month count and converted to a calendar date by
                // the helper.
                var date = DateTimeHelper.FromTotalMonths(month);
                var itemEntity = new MortgageCalculatorItemEntity
                {
                    Date = date,
                    Payment = item.Value.Payment,
                    PercentPayment = item.Value.Percents,
                    CreditPayment = item.Value.Debt,
                    CreditLeft = item.Value.LoanBalance,
                    HasEarlyPayment = item.Value.ConversionMethod.IsNotNullNorEmpty(),
                    IsMinTerm = item.Value.ConversionMethod == "Срок кредита",
                    IsMinPayment = item.Value.ConversionMethod == "Платеж",
                    IsChangeRate = item.Value.ConversionMethod == "Новая ставка"
                };

                totalItems.Add(itemEntity);
                // Only parsed rows contribute to the sum. For rows "1" and "2" paying 100 each
                // plus a row "x", FullSum is 200.
                fullSum += item.Value.Payment;
            }

            totalEntity.Items = totalItems;
            totalEntity.FullSum = fullSum;
            // CreditSum is filled from CreditPrice only on this non-empty path.
            totalEntity.CreditSum = dto.CreditPrice;

            return totalEntity;
        }
    }
}
