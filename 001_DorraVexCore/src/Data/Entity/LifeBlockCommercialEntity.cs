/*
 * Commercial life block result that extends LifeBlockCommercialDto with a string id and its
 * FlatParamsEntity rows.
 */
using System.Collections.Generic;
using DorraVex.Core.Data.DTO.SearchResult;

namespace DorraVex.Core.Data.Entity
{
    public class LifeBlockCommercialEntity : LifeBlockCommercialDto
    {
        public string LifeBlockId { get; set; }
        public IEnumerable<FlatParamsEntity> FlatsParams { get; set; }
    }
}
