/*
 * Sort keys, implicitly numbered 0 to 8 in declaration order, with Price first.
 */
namespace DorraVex.Core.Data.Enums
{
    public enum SortType
    {
        Price,
        DateCompletion,
        Floor,
        Area,
        Name,
        ClientFIO,
        Object,
        DealCost,
        Stage
    }
}
