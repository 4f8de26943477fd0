/*
 * One request submission to a bank, with an id and a display name for both bank and status.
 */
namespace DorraVex.Core.Data.Entity.MortgageRequest
{
    public class MortgageBankRequestEntity
    {
        public int Id { get; set; }
        public string SendDate { get; set; }
        public int BankId { get; set; }
        public string BankName { get; set; }
        public int StatusId { get; set; }
        public string StatusName { get; set; }
        public string Type { get; set; }
    }
}
