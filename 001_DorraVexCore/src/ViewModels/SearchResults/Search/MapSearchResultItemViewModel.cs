/*
 * Turns one map marker's MapViewObjectEntity into a feed item and pairs it with a LifeBlockEntity
 * that the section-related properties read from, while Title and the coordinates come straight
 * from the map entity. The first constructor builds the block from map data alone, with a single
 * FlatsParams entry carrying the marker's Count and the caller's BuildingType. The second copies a
 * LifeBlockCommercialEntity, takes the dictionary key as NewObjectId and fixes BuildingType to
 * Commercial.
 */
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs;
using System.Collections.Generic;
using System.Linq;

namespace DorraVex.Core.ViewModels.SearchResults.Search
{
    public class MapSearchResultItemViewModel : FeedItemViewModel<MapViewObjectEntity>
    {
        private readonly LifeBlockEntity lifeBlockEntity;

        public MapSearchResultItemViewModel(MapViewObjectEntity mapObjectEntity, string newObjectId, PropertyType propertyType, BuildingType buildingType)
            : base(mapObjectEntity)
        {
            // LifeBlockId, DateCompletion, DevHeader and BlockTitle stay unset here, so
            // LifeBlockId, DateOfDelivery, DeveloperName and SectionName show LifeBlockEntity's
            // defaults for map-only items.
            lifeBlockEntity = new LifeBlockEntity()
            {
                PropertyType = propertyType,
                CostMin = mapObjectEntity.CostMin,
                NewObjectId = newObjectId,
                FlatsParams = Enumerable.Repeat(
                    new FlatParamsEntity
                    {
                        Count = mapObjectEntity.Count
                    }, 1)
            };
            BuildingType = buildingType;
        }

        /// <summary>
        /// The pair supplies both the marker, as Value, and its object id, as Key.
        /// </summary>
        public MapSearchResultItemViewModel(KeyValuePair<string, MapViewObjectEntity> mapObjectEntity, LifeBlockCommercialEntity lifeBlockCommercialEntity)
            : base(mapObjectEntity.Value)
        {
            lifeBlockEntity = new LifeBlockEntity()
            {
                LifeBlockId = lifeBlockCommercialEntity.LifeBlockId,
                NewObjectId = mapObjectEntity.Key,
                DateCompletion = lifeBlockCommercialEntity.DateCompletion,
                DevHeader = lifeBlockCommercialEntity.DevHeader,
                BlockTitle = lifeBlockCommercialEntity.Title,
                CostMin = lifeBlockCommercialEntity.CostMin,
                FlatsParams = lifeBlockCommercialEntity.FlatsParams
            };
            BuildingType = BuildingType.Commercial;
        }

        public LifeBlockEntity LifeBlockEntity => lifeBlockEntity;

        public string ObjectId => lifeBlockEntity.NewObjectId;

        public string LifeBlockId => lifeBlockEntity.LifeBlockId;

        /// <summary>
        /// Formatting goes through GetDeliveryDatePresentation on each read, so it follows the
        /// block's DateCompletion as stored.
        /// </summary>
        public string DateOfDelivery => lifeBlockEntity.DateCompletion.GetDeliveryDatePresentation();

        public string DeveloperName => lifeBlockEntity.DevHeader;

        public string SectionName => lifeBlockEntity.BlockTitle;

        public string Title => Entity.Title;

        public double Latitude => Entity.Latitude;

        public double Longitude => Entity.Longitude;

        public BuildingType BuildingType { get; set; }
    }
}
