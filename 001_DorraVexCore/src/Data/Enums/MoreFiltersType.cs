/*
 * Extra filter options, implicitly numbered 0 to 6 in declaration order.
 */
namespace DorraVex.Core.Data.Enums
{
    public enum MoreFiltersType
    {
        MilitaryMortage,
        Subsidies,
        BusinessClass,
        WithParking,
        Business,
        Carlift,
        FamilyCarPlace
    }
}
