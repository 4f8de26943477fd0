/*
 * Summary row for a request: display fields are strings, and MortgageStatus holds a typed status
 * next to the Status string, with nothing here linking the two.
 */
using DorraVex.Core.Data.Enums;

namespace DorraVex.Core.Data.Entity.MortgageRequest
{
    public class MortgageRequestEntity
    {
        public string Id { get; set; }
        public string Token { get; set; }
        public string Date { get; set; }
        public string Client { get; set; }
        public string Flat { get; set; }
        public string Status { get; set; }
        public string MortgageManager { get; set; }
        public string AgencyManager { get; set; }
        public MortgageStatus MortgageStatus { get; set; }
    }
}
