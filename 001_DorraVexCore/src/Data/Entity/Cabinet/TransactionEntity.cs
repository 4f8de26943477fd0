namespace DorraVex.Core.Data.Entity.Cabinet
{
    /// <summary>
    /// One payment in the agent's transaction history.
    /// </summary>
    public class TransactionEntity
    {
        public int TransactionId { get; set; }
        public string Date { get; set; }
        public int ClientId { get; set; }
        public string ClientName { get; set; }
        public string ClientPhone { get; set; }
        /// <summary>
        /// Whole rubles.
        /// </summary>
        public int Amount { get; set; }
    }
}
