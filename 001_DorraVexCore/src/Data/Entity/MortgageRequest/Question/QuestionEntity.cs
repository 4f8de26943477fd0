/*
 * An id and name pair; CreditEntity uses it for Bank, Program and ReturnMethod.
 */
namespace DorraVex.Core.Data.Entity.MortgageRequest.Question
{
    public class QuestionEntity
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
