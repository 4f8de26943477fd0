using System.Collections.Generic;
using DorraVex.Core.ViewModels.MoreFilters;

namespace DorraVex.Core.ViewModels.NavigationArgs
{
    /// <summary>
    /// The additional filters already chosen, and whether the parking set of filters is offered
    /// instead of the flat one.
    /// </summary>
    public class MoreFiltersNavigationArgs
    {
        public List<SelectableMoreFilterItemViewModel> SelectedItems { get; set; }

        public bool IsForParkings { get; set; }
    }
}
