/*
 * Holds the agent's basket: it loads basket entries from the cabinet manager into Items, lets the
 * user select, delete and share them, and keeps sharing disabled while any parking or storage item
 * is selected. Each BookingItemViewModel gets ParkingOrStorageSelectedMethod as a callback. Its
 * select toggle reports back through that callback, so the _selectedNotFlats counter and
 * IsShareEnabled stay in step. Deletion goes through DeleteReservation one id at a time, which
 * calls the search objects manager and then removes the row locally. ViewAppearing reloads the
 * list and carries the earlier selection across by FlatId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using DorraVex.Core.Common;
using DorraVex.Core.Data.Entity.Cabinet;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Managers.Cabinet;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.ViewModels.NavigationArgs.Complex;
using DorraVex.Core.ViewModels.SearchResults.Presentation;

namespace DorraVex.Core.ViewModels.Cabinet
{
    public sealed class BasketViewModel : CabinetBasePageModel<BookingItemViewModel>
    {
        private bool _isEmpty;
        /// <summary>
        /// Number of currently selected items whose PropertyType is not Flat; sharing is allowed
        /// only while it is zero.
        /// </summary>
        private int _selectedNotFlats = 0;
        private bool _isShareEnabled;
        private readonly ISearchObjectsManager _searchObjectsManager;

        public override string Title => AppStrings.Basket;

        public IMvxAsyncCommand DeleteItemsCommand => new MvxAsyncCommand(DeleteItems);
        public IMvxAsyncCommand ShareCommand => new MvxAsyncCommand(OnShare);

        public bool IsEmpty
        {
            get => _isEmpty;
            private set
            {
                _isEmpty = value;
                RaisePropertyChanged(nameof(IsEmpty));
            }
        }
        public bool IsShareEnabled
        {
            get => _isShareEnabled;
            private set
            {
                _isShareEnabled = value;
                RaisePropertyChanged(nameof(IsShareEnabled));
            }
        }

        public BasketViewModel(ICabinetManager cabinetManager,
            ISearchObjectsManager searchObjectsManager) : base(cabinetManager) => _searchObjectsManager = searchObjectsManager;

        public override async Task Initialize()
        {
            await base.Initialize();

            await LoadData();

            // Share starts enabled once the first load is done, which matches the counter's
            // starting value of zero.
            IsShareEnabled = true;
        }

        public async Task LoadData()
        {
            // While Loading is true, ViewAppearing skips its own reload, so two loads do not
            // overlap.
            Loading = true;
            await ExceptionInterceptor.Intercept(async () =>
            {
                if (!Xamarin.Essentials.Connectivity.NetworkAccess.HasConnection())
                {
                    await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);

                    // Returning here leaves only the lambda: IsEmpty and Loading below are still
                    // updated, using whatever Items held before.
                    return;
                }

                var entities = await _cabinetManager.GetAgentBasketAsync();

                // A null result becomes an empty list, so Items is not left null after a
                // successful call. Each row receives the counter callback so its selection toggle
                // can update sharing.
                var viewModels = entities == null
                    ? new List<BookingItemViewModel>()
                    : entities.Select(x => new BookingItemViewModel(x, ParkingOrStorageSelectedMethod)).ToList();

                // Items is assigned on the main thread and awaited, so IsEmpty below sees the new
                // collection.
                await Xamarin.Essentials.MainThread.InvokeOnMainThreadAsync(() => Items = new MvvmCross.ViewModels.MvxObservableCollection<BookingItemViewModel>(viewModels));
            });

            IsEmpty = Items.IsNullOrEmpty();
            Loading = false;

        }

        /// <summary>
        /// Removes one basket entry by flat id: it asks the search objects manager to drop the
        /// entry, then removes the matching row from Items if present and refreshes IsEmpty.
        /// Without a connection it shows an alert and changes nothing.
        /// </summary>
        public async Task DeleteReservation(int flatId)
        {
            if (!Xamarin.Essentials.Connectivity.NetworkAccess.HasConnection())
            {
                Dialog.Alert(AppStrings.NoInternetConnectionMessage, null, "ОК");
                return;
            }

            Loading = true;
            await ExceptionInterceptor.Intercept(async () => { await _searchObjectsManager.RemoveFavorite(flatId); });
            Loading = false;

            // The local row is looked up after the remote call; an id no longer in Items is
            // skipped.
            var item = Items.FirstOrDefault(x => x.FlatId == flatId);

            if (item != null)
            {
                // Removing a selected parking or storage item lowers the share counter, as deselecting it
                // does.
                if (item.IsSelected && item.PropertyType != PropertyType.Flat)
                    ParkingOrStorageSelectedMethod(true);
                Items.Remove(item);
            }

            IsEmpty = Items.IsNullOrEmpty();
        }

        public delegate void ParkingOrStorageSelected(bool enabled);
        /// <summary>
        /// Callback given to every basket row. Enabled is true when a non-flat item is deselected
        /// or removed, and false when one is selected. Example: selecting a parking item calls this
        /// with false, the counter goes from 0 to 1 and sharing is disabled; deselecting it calls
        /// with true, the counter returns to 0 and sharing is enabled again.
        /// </summary>
        private void ParkingOrStorageSelectedMethod(bool enabled)
        {
            if (enabled)
            {
                _selectedNotFlats--;
            }
            else
            {
                _selectedNotFlats++;
            }
            IsShareEnabled = _selectedNotFlats == 0;
        }
        /// <summary>
        /// With nothing selected it offers to clear the whole basket; otherwise it confirms and
        /// deletes only the selected rows.
        /// </summary>
        private async Task DeleteItems()
        {
            var collection = Items.Where(x => x.IsSelected);
            // Ids are copied into an array first because DeleteReservation removes rows from
            // Items, which the lazy selection query would otherwise enumerate while it changes.
            var flatIDs = collection.Select(x => x.FlatId).ToArray();
            if (flatIDs.IsNullOrEmpty())
            {
                var result = await Dialog.ConfirmAsync("Очистить все?", null, "Да", "Нет");

                if (result)
                {
                    // Snapshot of every id, taken for the same reason, before the loop removes
                    // rows.
                    flatIDs = Items.Select(x => x.FlatId).ToArray();
                    foreach (var flatId in flatIDs)
                    {
                        // Deletions run one after another, and each one checks the connection and
                        // toggles Loading on its own.
                        await DeleteReservation(flatId);
                    }
                }

                return;
            }
            
            var resultNotNull = await Dialog.ConfirmAsync("Вы уверены?", null, "Да", "Отмена");
            if (resultNotNull)
            {
                foreach (var flatId in flatIDs)
                {
                    await DeleteReservation(flatId);
                }
            }
        }

        /// <summary>
        /// Shares the selected rows: it reports the tap to analytics and requires at least one
        /// selection. It refuses if any selected row has StatusId "1", and otherwise navigates to
        /// the presentation screen with one ComplexFlatNavArgs per row.
        /// </summary>
        private async Task OnShare()
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_agentcart_icon_Share");

            var selectedFlat = Items.Where(x => x.IsSelected)?.ToArray();
            if (selectedFlat.IsNullOrEmpty())
            {
                Dialog.Alert("Выберите квартиры", null, "ОК");
                return;
            }

            var haveSoldItem = selectedFlat.Any(i => i.StatusId == "1");
            if (haveSoldItem)
            {
                Dialog.Alert("Квартиры в статусе 'Продана' не могут быть выбраны для отправки", null, "ОК");
                return;
            }

            var shareArgs = selectedFlat.Select(flat =>
                    {
                        // Each argument wraps a single flat id, so three selected rows produce
                        // three arguments of one id each.
                        var flatIds = new[] { flat.FlatId };
                        return new ComplexFlatNavArgs(flatIds, flat.FlatNumRooms, flat.Area, flat.ObjectTitle, flat.FlatNumber, flat.BuildingTitle, true);
                    }).ToArray();

            await NavigateTo<ComplexPresentationInfoViewModel, ComplexFlatNavArgs[]>(shareArgs);
        }




        /// <summary>
        /// Remembers which rows were selected, reloads the basket unless a load is already running,
        /// then marks rows selected again when their FlatId matches a remembered one.
        /// </summary>
        public override async void ViewAppearing()
        {
            base.ViewAppearing();
            var selected = new List<BookingItemViewModel>();
            if (Items.IsNotNullNorEmpty())
            {
                selected = Items.Where(x => x.IsSelected).ToList();
            }
            if (!Loading)
            {
                await LoadData();

                if (Items.IsNotNullNorEmpty())
                {
                    foreach (var item in Items)
                    {
                        // Selection is restored by setting IsSelected directly, not through the
                        // Select command, so the row's counter callback is not invoked here.
                        if (selected.FirstOrDefault(v => v.FlatId == item.FlatId).IsNotNull()) item.IsSelected = true;
                    }
                }
            }
        }
    }
}
