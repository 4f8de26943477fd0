/*
 * Carries the borrower's education type and institution as two free strings.
 */
namespace DorraVex.Core.Data.Entity.MortgageRequest.Fill
{
    public class EducationEntity
    {
        public string EducationType { get; set; }
        public string EducationInstitution { get; set; }
    }
}
