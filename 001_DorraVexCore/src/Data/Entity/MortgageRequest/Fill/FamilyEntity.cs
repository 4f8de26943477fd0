/*
 * Records family details; HasChildren and ChildrenCount are set independently of each other.
 */
namespace DorraVex.Core.Data.Entity.MortgageRequest.Fill
{
    public class FamilyEntity
    {
        public string Status { get; set; }
        public bool HasChildren { get; set; }
        public bool HasMarriageContract { get; set; }
        public int ChildrenCount { get; set; }
    }
}
