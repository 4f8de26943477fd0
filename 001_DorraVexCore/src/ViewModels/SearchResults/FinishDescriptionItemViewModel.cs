/*
 * Holds one title and description pair as an expandable entry; FinishAdditionalOrderViewModel
 * creates these with IsExpand set to true.
 */
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.SearchResults
{
    public class FinishDescriptionItemViewModel : SimpleExpandableViewModel
    {
        public string Title { get; set; }
        public string Description { get; set; }

        public FinishDescriptionItemViewModel(string title, string description)
        {
            Title = title;
            Description = description;
        }
    }
}
