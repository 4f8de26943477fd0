/*
 * Turns an offer DTO into an OfferEntity by copying fields by name, except that the image comes
 * from OfferImage and the logo from OrginizerLogo. Only this direction exists, and a null DTO
 * throws NullReferenceException.
 */
using DorraVex.Core.Data.DTO.Developers;
using DorraVex.Core.Data.Entity.Developers;

namespace DorraVex.Core.Data.Mappers
{
    public static class OfferMapper
    {
        public static OfferEntity Map(this OfferDto dto)
        {
            return new OfferEntity
            {
                Id = dto.Id,
                DeveloperId = dto.DeveloperId,
                DeveloperName = dto.DeveloperName,
                Name = dto.Name,
                Description = dto.Description,
                PreviewDescription = dto.PreviewDescription,
                DescriptionText = dto.DescriptionText,
                Image = dto.OfferImage,
                DeveloperLogo = dto.OrginizerLogo,
                DateStart = dto.DateStart,
                DateEnd = dto.DateEnd
            };
        }
    }
}
