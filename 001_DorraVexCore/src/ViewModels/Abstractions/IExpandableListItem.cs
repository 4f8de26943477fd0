/*
 * Contract for list items that can expand and hide.
 */
namespace DorraVex.Core.ViewModels.Abstractions
{
    public interface IExpandableListItem
    {
        void Expand();
        void Hide();
    }
}
