/*
 * Describes an uploaded document by a string Id, an int TypeId and a Preview string.
 */
namespace DorraVex.Core.Data.Entity.MortgageRequest.Fill
{
    public class MortgageDocumentEntity
    {
        public string Id { get; set; }
        public int TypeId { get; set; }
        public string Preview { get; set; }
    }
}
