using System.Collections.Generic;
using DorraVex.Core.ViewModels.Developers;

namespace DorraVex.Core.ViewModels.NavigationArgs
{
    /// <summary>
    /// Opens the developer picker with ViewModels already selected. A non-empty type lists the
    /// developers of that property type; otherwise SpecialOffer picks those with offers.
    /// </summary>
    public class SelectDevelopersNavigationArgs
    {
        public List<SelectableDeveloperItemViewModel> ViewModels { get; set; }
        public bool SpecialOffer { get; set; }
        public string type { get; set; }
    }
}
