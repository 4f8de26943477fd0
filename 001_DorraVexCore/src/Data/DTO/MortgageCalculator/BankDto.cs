/*
 * Holds a bank entry with an integer id, a name, a logo and a text, all bound to JSON by property
 * name without attributes.
 */
namespace DorraVex.Core.Data.DTO.MortgageCalculator
{
    public sealed class BankDto
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Logo { get; set; }

        public string Text { get; set; }
    }
}
