/*
 * Adds a building id, progress flags, finishing items and image strings to the id and title that
 * IdTitleNavigationArgs carries.
 */
using System.Collections.Generic;

using DorraVex.Core.ViewModels.SearchResults.Object;

namespace DorraVex.Core.ViewModels.NavigationArgs.Object
{
    public class ObjectPhotosNavArgs : IdTitleNavigationArgs
    {
        public string Subtitle { get; set; }
        public int BuildingId { get; set; }
        public bool IsProgress { get; set; }

        public bool IsProgressSingleMonth { get; set; }

        public IEnumerable<FinishItemViewModel> FinishingsList { get; set; }
        public IEnumerable<string> Images { get; set; }
    }
}
