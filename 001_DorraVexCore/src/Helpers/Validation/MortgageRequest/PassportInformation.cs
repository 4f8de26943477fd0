namespace DorraVex.Core.Helpers.Validation.MortgageRequest
{
    /// <summary>
    /// Passport and tax numbers as typed, checked by PassportInformationValidator. Code is the
    /// subdivision code.
    /// </summary>
    public class PassportInformation
    {
        public string SerialNumber { get; set; }
        public string PasportNumber { get; set; }
        public string Code { get; set; }
        public string Inn { get; set; }
        public string Snils { get; set; }
    }
}
