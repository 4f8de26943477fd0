/*
 * Builds one floor section of a complex list for a given floor and entrance. When an incoming
 * item's layout group has more than one flat, the item is rebuilt so that it shows the flat that
 * sits on this floor and entrance. Items with zero or one flat pass through unchanged. The second
 * constructor wraps a single ready-made item. The results go into an observable collection that a
 * section view can bind to.
 */
using System.Collections.Generic;
using System.Linq;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Extensions;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.SearchResults.Complex
{
    public class ComplexListFloorSectionItemViewModel : FeedItemViewModel
    {
        public ComplexListFloorSectionItemViewModel(List<ComplexItemViewModel> complexItemViewModels, int floor, string entrance)
        {
            Floor = floor;

            var flats = new MvxObservableCollection<ComplexItemViewModel>();

            foreach (var complexItemViewModel in complexItemViewModels)
            {
                // The Count > 1 test already rules out an empty list, so only multi-flat layouts
                // are rewritten. For example, layouts with 0 or 1 flat are added as they are.
                if (complexItemViewModel.EntranceLayoutGroupEntity?.Flats?.Any() == true && complexItemViewModel.EntranceLayoutGroupEntity.Flats.Count > 1)
                {
                    // The fields below are written to the DeepClone result, not to the source
                    // item's EntranceFloorGroupEntity.
                    var newEntranceFloorGroupEntity = complexItemViewModel.EntranceFloorGroupEntity.DeepClone();

                    // Only the first flat that matches both floor and entrance is used. When no
                    // flat matches, the item is left out of this section entirely. For example, a
                    // layout with flats on floors 2, 4 and 6 appears in the floor-4 section but
                    // not in the floor-5 one.
                    var flat = complexItemViewModel
                        .EntranceLayoutGroupEntity.Flats
                        .FirstOrDefault(x => x.Floor == floor && x.EntranceName == entrance);

                    if (flat != null)
                    {
                        newEntranceFloorGroupEntity.Id = flat.Id.ToString();
                        newEntranceFloorGroupEntity.Number = flat.Number;
                        newEntranceFloorGroupEntity.Status = flat.Status;
                        newEntranceFloorGroupEntity.TotalCost = flat.TotalCost;
                        newEntranceFloorGroupEntity.StatusColorRgb = flat.StatusColorRgb;
                        // TotalCostBase, area and room type keep the layout group's values. Only
                        // the fields above take the chosen flat's values.
                        newEntranceFloorGroupEntity.StatusId = flat.StatusId;

                        // The new item is built with the full layout group, so its FloorGroups and
                        // flats count still cover every flat in the layout.
                        flats.Add(new ComplexItemViewModel(
                            newEntranceFloorGroupEntity,
                            complexItemViewModel.EntranceLayoutGroupEntity,
                            complexItemViewModel.LifeBlockEntity,
                            BuildingType.New));
                    }
                }
                else
                {
                    flats.Add(complexItemViewModel);
                }
                
            }

            SectionItemsCollection = flats;
        }

        /// <summary>
        /// Wraps one item in a section without checking its floor or flats.
        /// </summary>
        public ComplexListFloorSectionItemViewModel(ComplexItemViewModel complexItemViewModel, int floor)
        {
            Floor = floor;

            var flats = new MvxObservableCollection<ComplexItemViewModel>();
            flats.Add(complexItemViewModel);

            SectionItemsCollection = flats;
        }

        public int Floor { get; }

        public MvxObservableCollection<ComplexItemViewModel> SectionItemsCollection { get; }

    }
}
