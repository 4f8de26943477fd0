/*
 * Holds work history as integer counts and income figures; every field is 0 until set.
 */
namespace DorraVex.Core.Data.Entity.MortgageRequest.Fill
{
    public class ExperienceEntity
    {
        public int TotalExperience { get; set; }
        public int CountWorkPlace { get; set; }
        public int VerifiedIncome { get; set; }
        public int ExtraIncome { get; set; }
        public int SeriallyIncome { get; set; }
    }
}
