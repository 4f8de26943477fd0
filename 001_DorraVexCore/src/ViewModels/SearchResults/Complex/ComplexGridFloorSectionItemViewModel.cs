/*
 * Adds nothing to its base list-section type. Its constructor passes the items, floor and entrance
 * straight through, so the grid section is built exactly like the list section.
 */
using System.Collections.Generic;
using MvvmCross;
using MvvmCross.ViewModels;

namespace DorraVex.Core.ViewModels.SearchResults.Complex
{
    public class ComplexGridFloorSectionItemViewModel
        : ComplexListFloorSectionItemViewModel
    {
        public ComplexGridFloorSectionItemViewModel(
            List<ComplexItemViewModel> complexItemViewModels, int floor, string entrance)
            : base(complexItemViewModels, floor, entrance)
        {
        }
    }
}
