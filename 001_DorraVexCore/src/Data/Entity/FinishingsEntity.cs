/*
 * Groups finishing content: FinishingsEntity holds two lists, one of title and description pairs
 * and one of titled photos, each defined by a small class below.
 */
using System.Collections.Generic;

namespace DorraVex.Core.Data.Entity
{
    public class FinishingsEntity
    {
        public List<FinishDescriptionEntity> Descriptions { get; set; }
        public List<FinishingEntity> Finishings { get; set; }
    }

    public class FinishDescriptionEntity
    {
        public string Title { get; set; }
        public string Description { get; set; }
    }

    public class FinishingEntity
    {
        public string Title { get; set; }
        public string Photo { get; set; }
    }
}
