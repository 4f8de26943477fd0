/*
 * Benefit choices. None is 0, so an unset value reads as None.
 */
namespace DorraVex.Core.Data.Enums
{
    public enum NewBuildingsBenefits
    {
        None,
        MilitaryMortgage,
        Subsidies
    }
}
