namespace DorraVex.Core.Data.Entity.MortgageCalculator
{
    /// <summary>
    /// Bank offering mortgage programs; Logo is an image URL.
    /// </summary>
    public class BankEntity
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Logo { get; set; }
        public string Text { get; set; }
    }
}
