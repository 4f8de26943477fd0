/*
 * Leaf row of the regulations tree: a rule's title, value and description.
 */
namespace DorraVex.Core.Data.Entity.Developers
{
    public class BookingRegulationInfoEntity
    {
        public string Title { get; set; }
        public string Value { get; set; }
        public string Description { get; set; }
    }
}
