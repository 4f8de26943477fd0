using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Managers.Developers;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.Developers.Information
{
    /// <summary>
    /// A developer page tab that lists information rows; a tap on a row is handled by the
    /// subclass.
    /// </summary>
    public abstract class DeveloperInformationListViewModel : BasePageModel, IDeveloperPageViewModel
    {
        #region Data
        protected readonly IDevelopersManager developersManager;
        /// <summary>
        /// The developer's id.
        /// </summary>
        protected readonly int id;
        #endregion

        /// <summary>
        /// The developer's name is kept by the subclasses that show it.
        /// </summary>
        protected DeveloperInformationListViewModel(IDevelopersManager developersManager, int id, string title)
        {
            this.developersManager = developersManager;
            this.id = id;
        }

        #region Properties
        public abstract PageType Type { get; }

        private bool selected;
        public bool Selected
        {
            get => selected;
            set => SetProperty(ref selected, value);
        }

        private MvxObservableCollection<DeveloperInformationItemViewModel> items;
        public MvxObservableCollection<DeveloperInformationItemViewModel> Items
        {
            get => items;
            set => SetProperty(ref items, value);
        }

        private IMvxCommand<DeveloperInformationItemViewModel> selectionChangedCommand;
        public IMvxCommand<DeveloperInformationItemViewModel> SelectionChangedCommand => selectionChangedCommand ??=
            new MvxAsyncCommand<DeveloperInformationItemViewModel>(OnSelectionChangedExecute);
        #endregion

        protected abstract Task OnSelectionChangedExecute(DeveloperInformationItemViewModel item);

        public abstract Task LoadContentIfNeeded();
    }
}
