/*
 * Describes a mortgage offers query and fills it from the stored selection and sort settings.
 * Every property ignores nulls, so unset fields never reach the JSON. The two FillFromEntity
 * overloads write disjoint fields and can run in either order; neither sets FlatId, BuildingId or
 * BankId.
 */
using System.Linq;
using Newtonsoft.Json;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Entity.MortgageSelection;
using DorraVex.Core.Extensions;

namespace DorraVex.Core.Data.DTO.MortgageSelection
{
    public class MortgageOffersRequestDto
    {
        [JsonProperty("flat_id", NullValueHandling = NullValueHandling.Ignore)]
        public int? FlatId { get; set; }
        [JsonProperty("building_id", NullValueHandling = NullValueHandling.Ignore)]
        public int? BuildingId { get; set; }
        [JsonProperty("bank_id", NullValueHandling = NullValueHandling.Ignore)]
        public int? BankId { get; set; }
        [JsonProperty("bank_ids", NullValueHandling = NullValueHandling.Ignore)]
        public int[] BankIds { get; set; }
        [JsonProperty("down_payment", NullValueHandling = NullValueHandling.Ignore)] // первоначальный взнос
        public int? InitialPayment { get; set; }
        [JsonProperty("period", NullValueHandling = NullValueHandling.Ignore)] // срок кредита
        public int? TermInMonths { get; set; }
        [JsonProperty("monthly_payment", NullValueHandling = NullValueHandling.Ignore)] // ежемесячный платеж
        public int? MonthlyPayment { get; set; }
        [JsonProperty("rate", NullValueHandling = NullValueHandling.Ignore)] // ставка
        public decimal? Rate { get; set; }
        [JsonProperty("mortgage_type", NullValueHandling = NullValueHandling.Ignore)] // типы ипотек
        public string[] MortgageType { get; set; }
        [JsonProperty("sort", NullValueHandling = NullValueHandling.Ignore)]
        public string SortType { get; set; }
        /// <summary>
        /// A string, not a bool: FillFromEntity writes "asc" or "desc" here.
        /// </summary>
        [JsonProperty("sortd", NullValueHandling = NullValueHandling.Ignore)]
        public string IsAscending { get; set; }
    }

    public static class MortgageOffersRequestDtoExtensions
    {
        /// <summary>
        /// Returns without changes when IsNullOrDefault reports the entity as empty; otherwise
        /// scalar values are assigned unconditionally, overwriting what the DTO held, and
        /// CreditTerm lands in TermInMonths.
        /// </summary>
        public static void FillFromEntity(this MortgageOffersRequestDto dto, MortgageSelectionEntity entity)
        {
            if (entity.IsNullOrDefault())
            {
                return;
            }

            dto.InitialPayment = entity.InitialPayment;
            dto.MonthlyPayment = entity.MonthlyPayment;
            dto.TermInMonths = entity.CreditTerm;
            dto.Rate = entity.Rate;
            // Each collection is projected to its ids; a null collection yields a null array,
            // which serialization then omits. For example, banks with ids 3 and 7 give BankIds [3,
            // 7].
            dto.MortgageType = entity.MortgageTypes?.Select(type => type.MortgageTypeId).ToArray();
            dto.BankIds = entity.Banks?.Select(bank => bank.Id).ToArray();
        }

        /// <summary>
        /// Sets only the sort fields, and a null entity leaves them as they were. SortType goes out
        /// as its description value; IsAscending true becomes "asc", false "desc".
        /// </summary>
        public static void FillFromEntity(this MortgageOffersRequestDto dto, MortgageOffersSortEntity entity)
        {
            if (entity == null)
            {
                return;
            }

            dto.SortType = entity.SortType.GetDescriptionValue();
            dto.IsAscending = entity.IsAscending ? "asc" : "desc";
        }
    }
}
