namespace DorraVex.Core.Data.Entity.MortgageCalculator
{
    /// <summary>
    /// Full program detail. The ranges and limits stay strings, as the server sends them.
    /// </summary>
    public class BankProgramEntity : BaseBankProgramEntity
    {
        public string BankId { get; set; }
        public string RateRubFrom { get; set; }
        public string RateRubTo { get; set; }
        public string MinPay { get; set; }
        public string Period { get; set; }
        public string AgeMin { get; set; }
        public string AgeMax { get; set; }
        public string MaxSumm { get; set; }
    }
}
