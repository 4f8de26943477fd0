/*
 * Lets the user pick one life complex of a developer and returns it to the caller as an
 * ObjectItemViewModel. Prepare stores the current choice, the developer id and the subtitle from
 * the navigation arguments. LoadSinglePageFeed then fetches that developer's complexes and marks
 * as selected the one whose Id matches the current choice. Both close paths return the single
 * selected item, or null when nothing is selected.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.ViewModels;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Data.Managers.LifeComplexes;
using DorraVex.Core.Resources;

namespace DorraVex.Core.ViewModels.Developers
{
    public class SelectDeveloperLifeComplexViewModel :
        SelectableFeedViewModel<ObjectItemViewModel>,
        IMvxViewModel<ObjectBookingNavigationArgs, ObjectItemViewModel>
    {
        private ObjectItemViewModel selectedObject;
        private int developerId;
        private string subtitle;

        private readonly ILifeComplexesManager _lifeComplexesManager;

        public override string Title => AppStrings.SelectionComplex;

        public override string Subtitle => subtitle;

        public SelectDeveloperLifeComplexViewModel(ISearchObjectsManager searchObejctsManager, ILifeComplexesManager lifeComplexesManager) :
            base(true, true)
        {
            _lifeComplexesManager = lifeComplexesManager;
        }

        public void Prepare(ObjectBookingNavigationArgs parameter)
        {
            selectedObject = parameter.Object;
            subtitle = parameter.DeveloperTitle;
            developerId = parameter.DeveloperId;
        }

        protected override Task CloseWithSelectedDataAsync()
        {

            // SingleOrDefault throws InvalidOperationException if more than one item is selected,
            // so at most one item may be selected.
            var result = ItemsCollection.SingleOrDefault(vm => vm.IsSelected);

            return NavigationService.Close(this, result);
        }

        /// <summary>
        /// A back or cancel close also returns the selected item. If nothing was changed, the
        /// caller gets back the item it pre-marked and compares it with its current choice.
        /// </summary>
        public override Task CloseAsync()
        {
            var result = ItemsCollection.SingleOrDefault(vm => vm.IsSelected);

            return NavigationService.Close(this, result);
        }

        protected override async Task<IEnumerable<ObjectItemViewModel>> LoadSinglePageFeed()
        {
            this.Loading = true;

            var lifeComplexesCollection = await _lifeComplexesManager.GetLifeComplexesByDeveloperIdAsync(developerId);

            var items = lifeComplexesCollection.Select(SetupItem).ToList();

            // The same materialized list is stored as OriginalSource and returned as the feed.
            this.OriginalSource = items;

            this.Loading = false;

            return items;
        }

        /// <summary>
        /// Items are compared by Id, not by instance, because a new set of items is built on every
        /// load.
        /// </summary>
        private ObjectItemViewModel SetupItem(Data.Entity.LifeComplexEntity lifeComplexEntity)
        {
            return new ObjectItemViewModel(lifeComplexEntity)
            {
                IsSelected = selectedObject != null && selectedObject.Id == lifeComplexEntity.Id
            };
        }



    }
}
