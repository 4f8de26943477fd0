/*
 * Program summary of an integer id and three strings (name, rate and pay); BankProgramDto extends
 * it.
 */
namespace DorraVex.Core.Data.DTO.MortgageCalculator
{
    public class BaseBankProgramDto
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Rate { get; set; }

        public string Pay { get; set; }
    }
}
