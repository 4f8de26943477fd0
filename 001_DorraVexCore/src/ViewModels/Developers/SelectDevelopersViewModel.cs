/*
 * A multi-select picker of developers that returns the chosen list to its caller. Prepare hands
 * the earlier selection to the inherited Prepare and stores a special-offer flag and an optional
 * type. A non-empty type selects the type-based manager overloads; otherwise the special-offer
 * overloads are used. Loading and searching both rebuild the items and mark each one selected when
 * its entity Id is already in SelectedItems, so choices survive reloads and searches. An empty
 * query restores OriginalSource without calling the manager, and ResetCommand clears every
 * selection.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.ViewModels;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.Extensions;
using DorraVex.Core.Data.Managers.Developers;
using System;
using MvvmCross.Commands;
using System.Windows.Input;
using DorraVex.Core.Data.Entity.Developers;
using Xamarin.Essentials;
using DorraVex.Core.Resources;

namespace DorraVex.Core.ViewModels.Developers
{
    public class SelectDevelopersViewModel :
        SelectableFeedViewModel<SelectableDeveloperItemViewModel>,
        IMvxViewModel<SelectDevelopersNavigationArgs, List<SelectableDeveloperItemViewModel>>
    {
        private readonly IDevelopersManager developersManager;
        private bool _specialOffer;
        private string _type;

        public SelectDevelopersViewModel(IDevelopersManager developersManager) : base(false)
        {
            this.developersManager = developersManager;
            ResetCommand = new MvxCommand(Reset);
        }

        public override string Title => AppStrings.SelectDevelopersString;

        public ICommand ResetCommand { get; }

        protected override async Task<IEnumerable<SelectableDeveloperItemViewModel>> LoadSinglePageFeed()
        {
            // With no network, the page shows an alert that is given CloseAsync and returns an
            // empty feed without calling the manager.
            var hasConnection = Connectivity.NetworkAccess.HasConnection();

            if (!hasConnection)
            {
                await Dialog.CloseWithAlert(AppStrings.NoInternetConnectionMessage, CloseAsync);
                return System.Array.Empty<SelectableDeveloperItemViewModel>(); 
            }

            if (!string.IsNullOrEmpty(_type))
            {
                var entities = await developersManager.GetDevelopersAsync(_type);

                // Select is deferred, so the ToList below and any later enumeration of the
                // returned sequence each build their own set of item instances.
                var developers = entities.Select(entity => new SelectableDeveloperItemViewModel(entity, SelectedItems.Any(vm => vm.Entity.Id == entity.Id)));

                OriginalSource = developers.ToList();

                return developers;
            }
            else
            {
                var entities = await developersManager.GetDevelopersAsync(_specialOffer);

                // Same as the typed branch, except that the list is filtered by the special-offer
                // flag instead of the type.
                var developers = entities.Select(entity => new SelectableDeveloperItemViewModel(entity, SelectedItems.Any(vm => vm.Entity.Id == entity.Id)));

                OriginalSource = developers.ToList();

                return developers;
            }
           
        }

        protected override void ShowResults()
        {
            // Example: the query "" reuses OriginalSource with refreshed selection flags, while
            // the query "ab" asks the manager for matches to "ab".
            if(string.IsNullOrEmpty(Query))
            {
                SetDefaultDeveloperList();
            }
            else
            {
                UpdateList(); // call to update search result
            }
        }

        /// <summary>
        /// Uses the same branch on _type as LoadSinglePageFeed but passes Query as well. Each
        /// branch clears Loading only after its results have replaced ItemsCollection.
        /// </summary>
        private async Task UpdateList()
        {
            Loading = true;


            if (!string.IsNullOrEmpty(_type))
            {
                var entities = await developersManager.GetDevelopersAsync(_type, Query);

                var developers = entities.Select(entity => new SelectableDeveloperItemViewModel(entity, SelectedItems.Any(vm => vm.Entity.Id == entity.Id)));

                ItemsCollection.ReplaceWith(developers);
                Loading = false;
            }
            else
            {
                //LOad developers from search query
                var entities = await developersManager.GetDevelopersAsync(_specialOffer, Query);

                var developers = entities.Select(entity => new SelectableDeveloperItemViewModel(entity, SelectedItems.Any(vm => vm.Entity.Id == entity.Id)));

                ItemsCollection.ReplaceWith(developers);
                Loading = false;
            }

        }

        private void Reset()
        {
            // Only the items currently shown are cleared. Items in OriginalSource that are hidden
            // by a search keep their flags until SetDefaultDeveloperList recomputes them from the
            // now-empty SelectedItems.
            foreach (var item in ItemsCollection)
                item.IsSelected = false;

            SelectedItems.Clear();
        }

        public void Prepare(SelectDevelopersNavigationArgs parameter)
        {
            // The earlier selection goes to the inherited Prepare first, and every Id check
            // against SelectedItems in this class compares against that collection.
            this.Prepare(parameter.ViewModels);
            _specialOffer = parameter.SpecialOffer;
            _type = parameter.type;
        }

        private void SetDefaultDeveloperList()
        {
            // Flags are recomputed from SelectedItems because the selection may have changed while
            // search results were shown.
            foreach (var developer in OriginalSource)
            {
                var developerSelected = SelectedItems.Any(selectedDeveloper => selectedDeveloper.Entity.Id == developer.Entity.Id);
                developer.IsSelected = developerSelected;
            }
            ItemsCollection.ReplaceWith(OriginalSource);
        }

        protected override Task CloseWithSelectedDataAsync()
        {
            // The SelectedItems collection is the result list given back to the caller.
            return NavigationService.Close(this, SelectedItems);
        }
    }
}
