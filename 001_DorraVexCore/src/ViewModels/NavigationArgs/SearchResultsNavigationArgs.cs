using DorraVex.Core.Data.Entity;

namespace DorraVex.Core.ViewModels.NavigationArgs
{
    /// <summary>
    /// The search to show as results; NavFromMap is set when the results are opened from the map.
    /// </summary>
    public class SearchResultsNavigationArgs
    {
        public SearchResultsNavigationArgs(SearchObjectsEntity searchObjectsEntity, bool navFromMap)
        {
            SearchObjectsEntity = searchObjectsEntity;
            NavFromMap = navFromMap;
        }

        public SearchObjectsEntity SearchObjectsEntity { get; }

        public bool NavFromMap { get; }
    }
}
