/*
 * Life block summary for list-view search results: ids, developer header, complex title, area and
 * subway or movement details, minimum and maximum cost, price and area, completion, block titles
 * in full and short form, and the property type. Count is a string here, unlike the int Count of
 * LifeBlockSimpleEntity.
 */
using DorraVex.Core.Data.Enums;
using System.Collections.Generic;

namespace DorraVex.Core.Data.Entity
{
    public class LifeBlockEntity 
    {
        public string LifeBlockId { get; set; }

        public string NewObjectId { get; set; }

        public string DevHeader { get; set; }

        public string ComplexTitle { get; set; }

        public string AreaName { get; set; }

        public string SubwayStationName { get; set; }
        public string SubwayDistance { get; set; }
        public string MovementItem { get; set; }
        public string MovementTypeName { get; set; }
        public string Count { get; set; }

        public double CostMax { get; set; }

        public double CostMin { get; set; }

        public double PriceMax { get; set; }

        public double PriceMin { get; set; }

        public double AreaAllMax { get; set; }

        public double AreaAllMin { get; set; }

        public string DateCompletion { get; set; }

        public string CompletionType { get; set; }

        public string CompletionTypeShort { get; set; }

        public string BlockTitle { get; set; }

        public string BlockTitleShort { get; set; }

        /// <summary>
        /// Each FlatParamsEntity row carries its own room counter, types and ranges.
        /// </summary>
        public IEnumerable<FlatParamsEntity> FlatsParams { get; set; }

        public PropertyType PropertyType { get; set; }
    }
}
