using DorraVex.Core.Data.Entity.Developers;
using DorraVex.Core.Helpers;
using DorraVex.Core.Resources;

namespace DorraVex.Core.ViewModels.Developers
{
    /// <summary>
    /// One special offer in a list; Date is display text such as "По 05 марта 2024 г.", or null
    /// when the offer has no end date.
    /// </summary>
    public class DeveloperSpecialOfferItemViewModel
    {
        public int Id { get; private set; }
        public int? DeveloperId { get; private set; }
        public string Developer { get; private set; }
        public string DeveloperLogo { get; private set; }
        public string Title { get; private set; }
        public string Description { get; private set; }
        public string Image { get; private set; }
        public string Date { get; private set; }

        public DeveloperSpecialOfferItemViewModel(OfferEntity offer, string developer)
        {
            Id = offer.Id;
            DeveloperId = offer.DeveloperId;
            Developer = developer;
            DeveloperLogo = offer.DeveloperLogo;
            Title = offer.Name;
            Description = offer.PreviewDescription;
            Image = offer.Image;
            Date = offer.DateEnd.HasValue
                ? string.Format(CultureHelper.RuCulture, AppStrings.SpecialOfferDateEndFormat, offer.DateEnd.Value)
                : null;
        }
    }
}
