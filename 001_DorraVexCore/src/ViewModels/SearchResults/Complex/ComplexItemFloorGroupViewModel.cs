/*
 * Groups the flat items that share one floor. ComplexItemViewModel builds it from a LINQ GroupBy
 * on each flat's Floor. The flats are copied into an observable collection so a bound view can
 * show them as a row.
 */
using System.Collections.Generic;
using MvvmCross.ViewModels;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.SearchResults.Complex
{
    public class ComplexItemFloorGroupViewModel : FeedItemViewModel
    {
        public ComplexItemFloorGroupViewModel(int floor, IEnumerable<ComplexItemFlatViewModel> flats)
        {
            this.Floor = floor;
            this.Flats = new MvxObservableCollection<ComplexItemFlatViewModel>(flats);
        }

        public int Floor { get;}

        public MvxObservableCollection<ComplexItemFlatViewModel> Flats { get;}
    }
}
