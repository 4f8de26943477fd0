/*
 * A search result page of flats plus the total count of matching objects.
 */
using System.Collections.Generic;

namespace DorraVex.Core.Data.Entity
{
    public class FlatsSearchResultEntity
    {
        public IList<FlatItemEntity> Flats { get; set; }

        public int ObjectsTotalCount { get; set; }
    }
}
