/*
 * Runs a developer's detail screen as four page view models that all get the developer id from
 * navigation, and three of them also get its title. Prepare builds the pages and Initialize
 * selects the first, so Prepare must run first because Initialize and the SelectedItem setter both
 * read Items. Each selection change, whether from the command or the property, marks only that
 * page as Selected and starts its content load on a background task. Loading is raised while that
 * load runs.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Managers.Developers;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.Developers.Information;
using DorraVex.Core.ViewModels.NavigationArgs;

namespace DorraVex.Core.ViewModels.Developers
{
    public class DeveloperViewModel : BasePageModel, IMvxViewModel<IdTitleNavigationArgs>
    {
        #region Data
        private readonly IDevelopersManager developersManager;
        private readonly ISearchObjectsManager searchObjectsManager;
        private string title = string.Empty;
        #endregion

        public DeveloperViewModel(
            IDevelopersManager developersManager,
            ISearchObjectsManager searchObjectsManager)
        {
            this.developersManager = developersManager;
            this.searchObjectsManager = searchObjectsManager;
        }

        #region Properties

        /// <summary>
        /// Bound to the view's page switcher. It only sets SelectedItem, so the flag update and the
        /// load both come from the property setter.
        /// </summary>
        private IMvxCommand<IDeveloperPageViewModel> selectionChangedCommand;
        public IMvxCommand<IDeveloperPageViewModel> SelectionChangedCommand => selectionChangedCommand ??
            (selectionChangedCommand = new MvxCommand<IDeveloperPageViewModel>(OnSelectionChangedExecute));

        public override string Title => title;

        private List<IDeveloperPageViewModel> items;
        public List<IDeveloperPageViewModel> Items
        {
            get => items;
            set => SetProperty(ref items, value);
        }

        private IDeveloperPageViewModel selectedItem;
        public IDeveloperPageViewModel SelectedItem
        {
            get => selectedItem;
            set
            {
                // SetProperty returns true only when the value changed, so choosing the page that
                // is already selected skips both the flag loop and the reload.
                if (SetProperty(ref selectedItem, value))
                {
                    foreach (var item in Items)
                        item.Selected = item == value;

                    // Not awaited, so the setter returns at once. LoadData reads SelectedItem when
                    // it runs, so after two quick selections it works on whichever page is current
                    // then.
                    Task.Run(LoadData);
                }
            }
        }
        #endregion

        public void Prepare(IdTitleNavigationArgs parameter)
        {
            var developerId = parameter.Id;
            // Kept in a field because Title reads it. DevelopersObjectsViewModel gets only the id
            // and the search manager, while the other three pages get the developers manager, id
            // and title.
            title = parameter.Title;

            Items = new List<IDeveloperPageViewModel>
            {
                new DeveloperSpecialOffersViewModel(developersManager, developerId, title),
                new DeveloperBookingListViewModel(developersManager, developerId, title),
                new DeveloperTradeInformationListViewModel(developersManager, developerId, title),
                new DevelopersObjectsViewModel(searchObjectsManager, developerId)
            };
        }

        #region Commands realization
        public override async Task Initialize()
        {
            await base.Initialize();

            // Assigning the first page runs the setter, which flags it and starts its load, so the
            // screen opens on the special offers page.
            SelectedItem = Items[0];
        }
        #endregion

        #region Supportive functions
        private void OnSelectionChangedExecute(IDeveloperPageViewModel item)
        {
            SelectedItem = item;
        }

        private async Task LoadData()
        {
            // SelectedItem can be set to null through the property or the command; then nothing is
            // loaded and Loading is left as it was.
            if (SelectedItem == null)
                return;

            Loading = true;
            await SelectedItem.LoadContentIfNeeded();
            Loading = false;
        }
        #endregion
    }
}
