/*
 * Base for the cabinet list pages: it holds the cabinet manager for subclasses and an Items
 * collection whose replacement raises property change, so bindings follow a freshly loaded list.
 */
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Entity.Cabinet;
using DorraVex.Core.Data.Managers.Cabinet;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.Cabinet
{
    public class CabinetBasePageModel<T> : BasePageModel
    {
        protected readonly ICabinetManager _cabinetManager;
        private MvxObservableCollection<T> items;

        public MvxObservableCollection<T> Items
        {
            get => items;
            set => SetProperty(ref items, value);
        }

        public CabinetBasePageModel(ICabinetManager cabinetManager)
        {
            _cabinetManager = cabinetManager;
        }
    }
}
