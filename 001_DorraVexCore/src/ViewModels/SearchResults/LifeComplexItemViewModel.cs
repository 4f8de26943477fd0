/*
 * Presents one residential complex in list search results. The second constructor stores the
 * owner's delegate plus the property and building types. The first constructor stores none of
 * these, so the delegate stays null and both types keep their defaults. A click passes the entity
 * to the owner's delegate. CountInSale picks its wording from the property type and building type,
 * using the PropertyEndingsTitleHelper forms of Entity.Count.
 */
using MvvmCross.Commands;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Extensions;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.SearchResults.Search;
using System;
using System.Linq;
using System.Windows.Input;

namespace DorraVex.Core.ViewModels.SearchResults
{
    public class LifeComplexItemViewModel : FeedItemViewModel<LifeBlockSimpleEntity>
    {
        /// <summary>
        /// The command argument is accepted but never stored.
        /// </summary>
        public LifeComplexItemViewModel(LifeBlockSimpleEntity entity, ISafeAsyncCommand showSectionDetailsCommand) : base(entity) { }

        public LifeComplexItemViewModel(LifeBlockSimpleEntity entity, ListSearchResultViewModel.ShowSectionDetailsAsync showSectionDetailsCommand, PropertyType propertyType, BuildingType buildingType = BuildingType.New) : base(entity) {
            ShowSectionDetailsCommand = showSectionDetailsCommand;
            PropertyType = propertyType;
            BuildingType = buildingType;
        }
        public ListSearchResultViewModel.ShowSectionDetailsAsync ShowSectionDetailsCommand { get; }

        ICommand _clickCommand;

        public ICommand ClickCommand => _clickCommand ?? (_clickCommand = new MvxCommand(OnClick));

        private void OnClick()
        {
            ShowSectionDetailsCommand.Invoke(Entity);
        }

        public string Image => Entity.Image;
        public string DeveloperHeader => Entity.DevHeader;

        public string ComplexTitle => Entity.Title;

        public string AreaName => Entity.AreaName;
        public string SubwayStationName => Entity.SubwayStationName;

        public string SubwayDistancePresentation => $"{SubwayDistance} {MovementItem}";

        public string SubwayDistance => Entity.SubwayDistance;

        public string MovementItem => Entity.MovementItem;

        public string MovementTypeName => Entity.MovementTypeName;

        public int Count => Entity.Count;

        public string CompletionType => Entity.CompletionType;

        public string CostMin => $"от{Entity.CostMin.ToCostMlnString()} млн";

        /// <summary>
        /// Flats in new buildings use the flat form, and other flats use the placement form with
        /// null turned into "". Parking uses the place form and any other type the storage form.
        /// Every branch except the placement one appends " в продаже".
        /// </summary>
        public string CountInSale
        {
            get
            {
                if (PropertyType == PropertyType.Flat)
                {
                    if (BuildingType == BuildingType.New)
                    {
                        return Helpers.PropertyEndingsTitleHelper.GetFlatForm(Entity.Count) + " в продаже";
                    }

                    return Helpers.PropertyEndingsTitleHelper.GetPlacementForm(Entity.Count) ?? "";
                }

                if (PropertyType == PropertyType.Parking)
                {
                    return Helpers.PropertyEndingsTitleHelper.GetPlaceForm(Entity.Count) + " в продаже";
                }

                return Helpers.PropertyEndingsTitleHelper.GetStorageForm(Entity.Count) + " в продаже";
            }
        }

        /// <summary>
        /// Metro info shows when there is a station name and the distance is not exactly "0". A
        /// null distance or "0.0" still counts as bound.
        /// </summary>
        public bool BindedToMetro => SubwayStationName.IsNotNullNorEmpty() &&
                                         SubwayDistance != "0";

        /// <summary>
        /// Settable after construction, and CountInSale reads them on every access.
        /// </summary>
        public PropertyType PropertyType { get; set; }
        public BuildingType BuildingType { get; set; }
    }
}
