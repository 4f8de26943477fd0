/*
 * List-view search result with LifeBlockEntity objects and separate totals for objects and
 * buildings.
 */
using System.Collections.Generic;

namespace DorraVex.Core.Data.Entity
{
    public class ListViewSearchResultObjectsEntity
    {
        public IList<LifeBlockEntity> Objects { get; set; }

        public int ObjectsTotalCount { get; set; }

        public int BuildingsTotalCount { get; set; }
    }
}
