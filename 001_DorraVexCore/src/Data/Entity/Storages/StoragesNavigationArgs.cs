/*
 * Bundles a search filter, life-block entities and a selected storage item in three public fields.
 */
using System.Collections.Generic;
using DorraVex.Core.ViewModels.SearchResults;

namespace DorraVex.Core.Data.Entity.Storages
{
    public class StoragesNavigationArgs
    {
        public SearchObjectsEntity SearchObjectsEntity;
        public IEnumerable<LifeBlockEntity> LifeBlocks;
        public FlatParametersItemViewModel SelectedStorage;
    }
}
