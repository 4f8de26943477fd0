/*
 * Holds one co-borrower's identity and address details as plain settable properties; Id is
 * nullable, so it may be absent.
 */
namespace DorraVex.Core.Data.Entity.MortgageRequest.Fill
{
    public class CoBorrowerEntity
    {
        public int? Id { get; set; }
        public string FullName { get; set; }
        public string RegisterAddress { get; set; }
        public string ActualAdress { get; set; }
        public string Inn { get; set; }
        public string Snils { get; set; }
    }
}
