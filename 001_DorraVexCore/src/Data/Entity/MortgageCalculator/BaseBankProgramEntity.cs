namespace DorraVex.Core.Data.Entity.MortgageCalculator
{
    /// <summary>
    /// Program as listed for a bank; Rate and Pay are text as sent.
    /// </summary>
    public class BaseBankProgramEntity
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Rate { get; set; }
        public string Pay { get; set; }
    }
}
