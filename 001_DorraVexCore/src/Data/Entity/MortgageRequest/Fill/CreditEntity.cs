/*
 * Describes the requested credit: Bank, Program and ReturnMethod are QuestionEntity id/name pairs,
 * and Cost, Sum and the subsidy and maternal amounts are kept as strings.
 */
using DorraVex.Core.Data.Entity.MortgageRequest.Question;

namespace DorraVex.Core.Data.Entity.MortgageRequest.Fill
{
    public class CreditEntity
    {
        /// <summary>
        /// Bank and Program are public fields, not properties, so code that reads only properties
        /// skips them.
        /// </summary>
        public QuestionEntity Bank;
        public QuestionEntity Program;
        public QuestionEntity ReturnMethod { get; set; }
        public string City { get; set; }
        public string Target { get; set; }
        public string Cost { get; set; }
        public string Sum { get; set; }
        public bool Subsidy { get; set; }
        public string SubsidySum { get; set; }
        public bool MaternalCapital { get; set; }
        public string MaternalSum { get; set; }
        public bool InsuranceLife { get; set; }
        public bool InsuranceProperty { get; set; }
        public int PaymentDate { get; set; }
    }
}
