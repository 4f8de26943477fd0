/*
 * A selectable list item that pairs a display title with a PresentationType; Title simply exposes
 * the base Text, and SelectableFeedItemViewModel handles the selection state.
 */
using DorraVex.Core.Data.Enums;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.SearchResults.Presentation.Items
{
    public class PresentationTypeItemViewModel : SelectableFeedItemViewModel
    {
        public string Title => Text;
        public PresentationType PresentationType { get; }

        public PresentationTypeItemViewModel(string title, PresentationType presentationType, bool isSelected = false)
            : base(title, isSelected)
        {
            PresentationType = presentationType;
        }
    }
}
