/*
 * Holds a floor number that the constructor sets and that can be changed afterwards.
 */
namespace DorraVex.Core.ViewModels.SearchResults.Complex
{
    public class ComplexFloorViewModel
    {
        public int Floor { get; set; }

        public ComplexFloorViewModel(int floor)
        {
            Floor = floor;
        }
    }
}
