/*
 * Describes one owned property item.
 */
namespace DorraVex.Core.Data.Entity.MortgageRequest.Fill
{
    public class EstateEntity
    {
        public int? Id { get; set; }
        public string Name { get; set; }
        public string Comment { get; set; }
        public string Region { get; set; }
        public int BuyYear { get; set; }
        public bool BankBurden { get; set; }

        /// <summary>
        /// IsNew is true when Id has no value, meaning no id has been assigned yet.
        /// </summary>
        public bool IsNew => !Id.HasValue;
    }
}
