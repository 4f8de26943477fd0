/*
 * Exposes a mortgage offer entity for display. Each property reads the wrapped entity on every
 * access.
 */
using DorraVex.Core.Data.Entity;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.Helpers;

namespace DorraVex.Core.ViewModels.SearchResults.Complex
{
    public class MortgageShortInfoItemViewModel : SimpleViewModel
    {
        private readonly MortgageShortInfoEntity _entity;

        public int OfferId { get => _entity.OfferId; }
        public int BankId { get => _entity.BankId; }
        public string Title { get => _entity.ProgramName; }
        public string BankLogoUrl { get => _entity.BankLogo; }
        /// <summary>
        /// A missing minimum rate shows "-". Otherwise the rate is given two decimals using
        /// CultureHelper.RuCulture, then " %". For example, 7.5 becomes 7.50 in that culture's
        /// format.
        /// </summary>
        public string Rate
            => _entity.MinRate.HasValue 
            ? _entity.MinRate.Value.ToString("F2", CultureHelper.RuCulture) + " %"
            : "-";

        public MortgageShortInfoItemViewModel(MortgageShortInfoEntity entity)
        {
            _entity = entity;
        }
    }
}
