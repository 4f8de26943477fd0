/*
 * Commercial list-view result: LifeBlockCommercialEntity objects plus their total count.
 */
using System.Collections.Generic;

namespace DorraVex.Core.Data.Entity
{
    public class ListViewCommercialSearchResultObjectsEntity
    {
        public IList<LifeBlockCommercialEntity> Objects { get; set; }

        public int ObjectsTotalCount { get; set; }
    }
}
