/*
 * Holds passport and registration details; DateOfIssue is nullable, so an unknown issue date stays
 * null instead of defaulting to DateTime.MinValue.
 */
using System;

namespace DorraVex.Core.Data.Entity.MortgageRequest.Fill
{
    public class PassportEntity
    {
        public string SeriaDoc { get; set; }
        public string NumDoc { get; set; }
        public string IssuedBy { get; set; }
        public DateTime? DateOfIssue { get; set; }
        public string KodPodrazd { get; set; }
        public string AddressReg { get; set; }
        public string ActualAdress { get; set; }
        public string Inn { get; set; }
        public string Snils { get; set; }
    }
}
