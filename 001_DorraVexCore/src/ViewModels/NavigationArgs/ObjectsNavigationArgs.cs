using System.Collections.Generic;
using DorraVex.Core.ViewModels.Developers;

namespace DorraVex.Core.ViewModels.NavigationArgs
{
    /// <summary>
    /// Complexes already chosen, so the complex picker opens with them selected; null for none.
    /// </summary>
    public class ObjectsNavigationArgs
    {
        public IEnumerable<ObjectItemViewModel> Objects { get; set; }
    }
}
