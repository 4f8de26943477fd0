using DorraVex.Core.ViewModels.SearchResults;

namespace DorraVex.Core.Data.Entity.Complex
{
    /// <summary>
    /// Opens the flats of one building: the search narrowed to it, the block it belongs to and the
    /// page title. Flatgraphy marks an opening from the building page's flats button; Flat, when
    /// set, is the flat type row the user tapped, whose room type is selected first.
    /// </summary>
    public class ComplexesNavigationArgs
    {
        public ComplexesNavigationArgs(SearchObjectsEntity searchObjectsEntity, LifeBlockEntity lifeBlockEntity, string title, bool flatgraphy)
        {
            SearchObjectsEntity = searchObjectsEntity;
            LifeBlockEntity = lifeBlockEntity;
            Title = title;
            Flatgraphy = flatgraphy;
        }

        public SearchObjectsEntity SearchObjectsEntity { get; }

        public LifeBlockEntity LifeBlockEntity { get; }

        public string Title { get; }

        public bool Flatgraphy { get; }

        public FlatParametersItemViewModel Flat { get; set; }
    }
}
