/*
 * Contract for building items with Expand and Hide operations.
 */
namespace DorraVex.Core.ViewModels.SearchResults.Search
{
    public interface IBuildingItem
    {
        void Expand();
        void Hide();
    }
}
