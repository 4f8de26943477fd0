/*
 * Simple search result: a list of LifeBlockSimpleEntity objects with separate totals for complexes
 * and flats.
 */
using System.Collections.Generic;

namespace DorraVex.Core.Data.Entity
{
    public class ListSimpleSearchResultEntity
    {
        public IList<LifeBlockSimpleEntity> Objects { get; set; }

        public int LifeComplexesCount { get; set; }

        public int FlatsTotalCount { get; set; }
    }
}
