/*
 * Presents a flat picker whose pages load their own content, and returns the flat the user taps as
 * this view model's navigation result. The constructor builds a single page, the recently viewed
 * flats, and hands it OnItemSelect as its tap callback. Initialize then selects that page, which
 * marks it selected and starts its load in the background. Closing with the tapped entity
 * completes the caller's await, while ViewDestroy cancels the pending result if the view goes away
 * without a choice.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Data.Entity.Recents;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.Cabinet.MortgageRequest.Flats;

namespace DorraVex.Core.ViewModels.Cabinet.Flats.MortgageRequest
{
    public class FlatsViewModel : BasePageModel, IMvxViewModelResult<RecentFlatEntity>
    {
        public override string Title => AppStrings.ApartmentString;

        private List<IFlatPage> _items;

        public List<IFlatPage> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        private IFlatPage selectedItem;

        public IFlatPage SelectedItem
        {
            get => selectedItem;
            set
            {
                // Only a real change of selection reaches this block; it flags exactly one page as
                // selected and starts that page's load without awaiting it, so the setter returns
                // at once.
                if (SetProperty(ref selectedItem, value))
                {
                    foreach (var item in Items)
                    {
                        item.Selected = (item == value);
                    }

                    Task.Run(LoadData);
                }
            }
        }

        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        public FlatsViewModel(ISearchObjectsManager searchObjectsManager)
        {
            Items = new List<IFlatPage>()
            {
                new RecentViewedFlatsPageViewModel(searchObjectsManager, OnItemSelect)
            };
        }

        private void OnItemSelect(RecentFlatEntity entity)
        {
            NavigationService.Close(this, entity);
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            SelectedItem = Items[0];
        }

        private async Task LoadData()
        {
            if (SelectedItem == null) return;

            Loading = true;

            await SelectedItem.LoadContentIfNeeded();

            Loading = false;
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // A result that was never set is cancelled, so a caller still awaiting this picker is
            // released instead of waiting on a view that no longer exists.
            if (CloseCompletionSource != null && !CloseCompletionSource.Task.IsCompleted && !CloseCompletionSource.Task.IsFaulted)
                CloseCompletionSource?.TrySetCanceled();
            base.ViewDestroy(viewFinishing);
        }
    }
}
