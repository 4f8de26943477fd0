/*
 * Pairs an entrance's string id with the list of its EntranceLayoutFlatEntity flats.
 */
using System;
using System.Collections.Generic;

namespace DorraVex.Core.Data.Entity
{
    public class EntranceLayoutListEntity
    {
        public String EntranceId { get; set; }
        public List<EntranceLayoutFlatEntity> Flats { get; set; }        
    }
}
