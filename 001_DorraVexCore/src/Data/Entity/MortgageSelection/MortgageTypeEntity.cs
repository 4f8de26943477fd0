/*
 * Id and name pair for a mortgage type, both strings fixed by the constructor.
 */
namespace DorraVex.Core.Data.Entity.MortgageSelection
{
    public class MortgageTypeEntity
    {
        public string MortgageTypeId { get; }
        public string MortgageTypeName { get; }

        public MortgageTypeEntity(string mortgageTypeId, string mortgageTypeName)
        {
            MortgageTypeId = mortgageTypeId;
            MortgageTypeName = mortgageTypeName;
        }
    }
}
