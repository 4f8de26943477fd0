/*
 * Map search results store an array of string-keyed dictionaries. Two lazy extension iterators
 * turn them into MapSearchResultItemViewModel items, so their work runs only when the result is
 * enumerated. One maps every pair directly; the other keeps the commercial list's order and pairs
 * each list object with a map entry by title.
 */
using System.Collections.Generic;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Extensions;
using DorraVex.Core.ViewModels.SearchResults.Search;
using System.Linq;

namespace DorraVex.Core.Data.Entity
{
    public class MapSearchResultObjectsEntity
    {
        public Dictionary<string, MapViewObjectEntity>[] Objects { get; set; }

        public int ObjectsTotalCount { get; set; }
    }

    public static class MapSearchResultObjectsEntityExtensions
    {
        public static IEnumerable<MapSearchResultItemViewModel> ProduceViewModels(
            this MapSearchResultObjectsEntity mapSearchResultObjectsEntity, PropertyType propertyType,
            BuildingType buildingType)
        {
            if (mapSearchResultObjectsEntity.IsNull())
            {
                yield break;
            }

            // Flattens all dictionaries into one sequence of pairs in array order; duplicate keys
            // across dictionaries are all kept.
            var objectsDict = mapSearchResultObjectsEntity.Objects
                .SelectMany(obj => obj, (obj, kvp) => kvp);

            foreach (var kvp in objectsDict)
            {
                yield return new MapSearchResultItemViewModel(kvp.Value, kvp.Key, propertyType, buildingType);
            }
        }

        public static IEnumerable<MapSearchResultItemViewModel> ProduceViewModels(
            this MapSearchResultObjectsEntity mapSearchResultObjectsEntity, ListViewCommercialSearchResultObjectsEntity listViewSearchResultObjectsEntity)
        {
            var mapObjects = mapSearchResultObjectsEntity.Objects
                .SelectMany(dictionary => dictionary);

            foreach (var listObject in listViewSearchResultObjectsEntity.Objects)
            {
                // mapObjects is deferred, so every list object rescans all dictionaries. Only the
                // first title match is used, and when nothing matches, the default pair has a null
                // Key and is skipped below.
                var mapKeyValuePair = mapObjects.FirstOrDefault(kv => kv.Value.Title == listObject.ObjectTitle);

                if (mapKeyValuePair.IsNotNull() && mapKeyValuePair.Key != null)
                {
                    yield return new MapSearchResultItemViewModel(mapKeyValuePair, listObject);
                }
            }
        }
    }
}
