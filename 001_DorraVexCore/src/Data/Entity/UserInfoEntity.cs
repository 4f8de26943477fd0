/*
 * User profile data: phone, email, name, city, agency name and logo URL, and flags for tester
 * status and for having a tariff card.
 */
namespace DorraVex.Core.Data.Entity
{
    public class UserInfoEntity
    {
        public string Phone { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string City { get; set; }

        public string AgencyName { get; set; }
        public string AgencyLogoUrl { get; set; }
        public bool IsTester { get; set; }
        public bool HasTariffCard { get; set; }
        public int UserType { get; set; }  //0 - user, 1 - agency
    }
}
