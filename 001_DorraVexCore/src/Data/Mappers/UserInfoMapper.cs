/*
 * Provides an extension method that copies each user info DTO field one-to-one into a new entity.
 */
using DorraVex.Core.Data.DTO.Users;
using DorraVex.Core.Data.Entity;

namespace DorraVex.Core.Data.Mappers
{
    public static class UserInfoMapper
    {
        public static UserInfoEntity Map(this UserInfoDto dto)
        {
            // Values are copied as they are, with no conversion; dto is read directly, so it must
            // not be null.
            return new UserInfoEntity
            {
                LastName = dto.LastName,
                FirstName = dto.FirstName,
                City = dto.City,
                Email = dto.Email,
                Phone = dto.Phone,
                AgencyName = dto.AgencyName,
                AgencyLogoUrl = dto.AgencyLogoUrl,
                IsTester = dto.IsTester,
                HasTariffCard = dto.HasTariffCard,
                UserType = dto.UserType
            };
        }
    }
}
