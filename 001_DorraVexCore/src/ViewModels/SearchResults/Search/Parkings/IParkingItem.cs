/*
 * Contract for parking items with Expand and Hide operations.
 */
namespace DorraVex.Core.ViewModels.SearchResults.Search.Parkings
{
    public interface IParkingItem
    {
        void Expand();
        void Hide();
    }
}
