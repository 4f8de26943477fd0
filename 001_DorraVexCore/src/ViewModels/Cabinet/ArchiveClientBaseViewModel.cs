/*
 * Page models for the archive client tabs: each holds a list of client items that is set once
 * through LoadContentIfNeeded, and selecting an item opens that client's page by its id. The two
 * subclasses differ only in their upper-cased title and their page type.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Commands;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.Managers.Cabinet;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs;

namespace DorraVex.Core.ViewModels.Cabinet
{
    public abstract class ArchiveClientBaseViewModel : BasePageModel, IArhciveClientPageViewModel
    {
        /// <summary>
        /// Set by the first LoadContentIfNeeded call; after that, later calls leave Items as they
        /// are, even when given a different list.
        /// </summary>
        private bool _loaded;
        private bool selected;

        /// <summary>
        /// Unknown unless a subclass overrides it; the two subclasses give TrasnactionTrue and
        /// TrasnactionFalse.
        /// </summary>
        public virtual ArhciveClientPageType Type { get; } = ArhciveClientPageType.Unknown;
        public bool Selected { get => selected; set => SetProperty(ref selected, value); }

        #region Properties

        private List<ClientItemViewModel> _items;
        public List<ClientItemViewModel> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        #endregion

        #region Commands

        protected IMvxCommand<ClientItemViewModel> _selectionChangedCommand;
        /// <summary>
        /// Created on first use and then reused; because the field is protected, a subclass that
        /// assigns it first supplies its own command.
        /// </summary>
        public IMvxCommand<ClientItemViewModel> SelectionChangedCommand => _selectionChangedCommand ?? (_selectionChangedCommand = new MvxAsyncCommand<ClientItemViewModel>(OnSelectionChangedExecute));

        #endregion

        #region Cmmand actions

        private async Task OnSelectionChangedExecute(ClientItemViewModel item)
        {
            // Only the item's Id is passed on to ClientViewModel.
            await NavigateTo<ClientViewModel, IdNavigationArgs>(new IdNavigationArgs { Id = item.Id });
        }

        #endregion

        public void LoadContentIfNeeded(List<ClientItemViewModel> items)
        {
            if (_loaded)
                return;

            Items = items;

            this._loaded = true;
        }

    }

    public class ArchiveClientTransactionTrue : ArchiveClientBaseViewModel
    {
        public override string Title => AppStrings.ArchiveClientTransactionTrue.ToUpper();
        public override ArhciveClientPageType Type { get; } = ArhciveClientPageType.TrasnactionTrue;
        public ArchiveClientTransactionTrue() : base()
        {
        }
    }

    public class ArchiveClientTransactionFalse : ArchiveClientBaseViewModel
    {
        public override string Title => AppStrings.ArchiveClientTransactionFalse.ToUpper();
        public override ArhciveClientPageType Type { get; } = ArhciveClientPageType.TrasnactionFalse;
        public ArchiveClientTransactionFalse() : base()
        {
        }
    }
}
