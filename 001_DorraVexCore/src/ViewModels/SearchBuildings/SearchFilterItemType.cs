/*
 * Kinds of search filter item: object, area, metro or developer.
 */
namespace DorraVex.Core.ViewModels.SearchBuildings
{
    public enum SearchFilterItemType
    {
        Object,
        Area,
        Metro,
        Developer
    }
}
