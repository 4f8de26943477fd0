using DorraVex.Core.Data.Entity;

namespace DorraVex.Core.ViewModels.NavigationArgs
{
    /// <summary>
    /// One residential complex from the results list, with the search narrowed to it.
    /// </summary>
    public class ResultsBuildingNavigationArgs
    {
        public ResultsBuildingNavigationArgs(SearchObjectsEntity searchObjectsEntity, LifeBlockSimpleEntity complexEntity)
        {
            SearchObjectsEntity = searchObjectsEntity;
            ComplexEntity = complexEntity;
        }

        public SearchObjectsEntity SearchObjectsEntity { get; }

        public LifeBlockSimpleEntity ComplexEntity { get; }
    }
}
