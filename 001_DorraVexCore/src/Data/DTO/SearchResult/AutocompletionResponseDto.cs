/*
 * Groups autocomplete suggestions into four lists (objects, areas, metros and developers), each
 * entry an id and a name. No JSON attributes are set, so every member binds by its C# name.
 */
using System.Collections.Generic;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    public class AutocompletionResponseDto
    {
        public List<AutocompletionItem> Objects { get; set; }
        public List<AutocompletionItem> Areas { get; set; }
        public List<AutocompletionItem> Metros { get; set; }
        public List<AutocompletionItem> Developers { get; set; }

        public sealed class AutocompletionItem
        {
            public int Id { get; set; }
            public string Name { get; set; }
        }
    }
}
