using DorraVex.Core.Data.Entity;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.SearchBuildings
{
    /// <summary>
    /// One suggestion of the filter search: a complex, a district, a metro station or a developer,
    /// by id and title.
    /// </summary>
    public class SearchFilterItemViewModel : FeedItemViewModel<AutocompletionEntity>
    {
        public SearchFilterItemViewModel(AutocompletionEntity entity) : base(entity)
        {
        }

        public int Id => Entity.Id;

        public string Title => Entity.Name;

        public SearchFilterItemType Type
        {
            get
            {
                switch (Entity.Type)
                {
                    case AutocompletionEntityType.Area:
                        return SearchFilterItemType.Area;
                    case AutocompletionEntityType.Metro:
                        return SearchFilterItemType.Metro;
                    case AutocompletionEntityType.Developer:
                        return SearchFilterItemType.Developer;
                    default:
                        return SearchFilterItemType.Object;
                }
            }
        }
    }
}
