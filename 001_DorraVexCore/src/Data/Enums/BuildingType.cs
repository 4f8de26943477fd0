/*
 * Two building categories: New is 0 and Commercial is 1, by declaration order.
 */
namespace DorraVex.Core.Data.Enums
{
    public enum BuildingType
    {
        New,
        Commercial
    }
}
