/*
 * Shows the user's list of flats saved for comparison, and lets them delete entries or build a
 * comparison of the selected ones. ViewAppearing calls LoadData unless Loading is set, then
 * restores the earlier selection by FlatId, because LoadData replaces Items with new view models.
 * Deletions go one flat at a time through DeleteReservation, which calls the server and then
 * removes the row locally. OnCompare sends 2 to 4 selected flat ids to the cabinet manager and
 * opens the result page only when the response has both a link and an image URL. Loading and
 * IsEmpty are shared by all these paths.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.DTO.Cabinet;
using DorraVex.Core.Data.Managers.Cabinet;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Analytics;

namespace DorraVex.Core.ViewModels.Cabinet.Comparison
{
    public class ComparisonViewModel : CabinetBasePageModel<BookingItemViewModel>
    {
        private readonly ISearchObjectsManager _searchObjectsManager;
        private bool _isEmpty;

        public override string Title => AppStrings.Comparison;
        /// <summary>
        /// Each read of this property builds a new command object.
        /// </summary>
        public IMvxAsyncCommand DeleteItemsCommand => new MvxAsyncCommand(DeleteItems);
        public IMvxAsyncCommand CompareCommand => new MvxAsyncCommand(OnCompare);

        public bool IsEmpty
        {
            get => _isEmpty;
            private set
            {
                _isEmpty = value;
                // Raised on every assignment, even when the value does not change, unlike
                // SetProperty.
                RaisePropertyChanged(() => IsEmpty);
            }
        }

        public ComparisonViewModel(ICabinetManager cabinetManager,
                                   ISearchObjectsManager searchObjectsManager)
            : base(cabinetManager)
        {
            _searchObjectsManager = searchObjectsManager;
        }

        public override async Task Initialize()
        {
            await base.Initialize();
        }

        public async Task LoadData()
        {
            Loading = true;

            await ExceptionInterceptor.Intercept(async () =>
            {
                if (!NetworkAccessExtensions.HasConnection(Xamarin.Essentials.Connectivity.NetworkAccess))
                {
                    await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                    // Returning here leaves Items unchanged. The code after the intercepted block
                    // still recomputes IsEmpty and clears Loading.
                    return;
                }

                var data = await _cabinetManager.GetCompareListAsync();

                // A null response becomes an empty list, so the view shows its empty state instead
                // of keeping the old rows.
                var viewModels = data == null ? new System.Collections.Generic.List<BookingItemViewModel>()
                                              : data.Select(x => new BookingItemViewModel(x, null)).ToList();

                InvokeOnMainThread(() =>
                {
                    // Replacing the whole collection drops the IsSelected flags of the old rows.
                    // ViewAppearing reapplies them.
                    Items = new MvxObservableCollection<BookingItemViewModel>(viewModels);
                });
            });

            IsEmpty = Items.IsNullOrEmpty();
            Loading = false;
        }

        public async Task DeleteReservation(int flatId)
        {
            // The connectivity check comes before Loading is set. An offline call shows the alert
            // and changes neither the spinner nor the list.
            if (!NetworkAccessExtensions.HasConnection(Xamarin.Essentials.Connectivity.NetworkAccess))
            {
                Dialog.Alert(AppStrings.NoInternetConnectionMessage, okText: "ОК");
                return;
            }

            Loading = true;

            await ExceptionInterceptor.Intercept(async () =>
            {
                await _searchObjectsManager.ToggleCompare(flatId);
            });

            Loading = false;

            // The local row is removed after the intercepted server call, and the outcome of that
            // call is not checked.
            var item = Items.FirstOrDefault(x => x.FlatId == flatId);
            if (item != null)
            {
                Items.Remove(item);
            }

            IsEmpty = Items.IsNullOrEmpty();
        }

        private async Task DeleteItems()
        {
            var selectedItems = Items.Where(x => x.IsSelected);
            // The ids are copied to an array first, because each DeleteReservation removes rows
            // from Items while the loop runs.
            var flatIDs = selectedItems.Select(x => x.FlatId).ToArray();

            // With nothing selected, the user is offered to clear the whole list. Otherwise only
            // the selected flats are deleted, after a separate confirmation.
            if (flatIDs.IsNullOrEmpty())
            {
                var agree = await Dialog.ConfirmAsync("Очистить все?", okText: "Да", cancelText: "Нет");
                if (agree)
                {
                    flatIDs = Items.Select(x => x.FlatId).ToArray();
                    foreach (var id in flatIDs)
                    {
                        // Deletions are awaited one by one. When offline, the no-connection alert
                        // appears once for each flat.
                        await DeleteReservation(id);
                    }
                }

                return;
            }

            var hasAgree = await Dialog.ConfirmAsync("Удалить выбранное?", okText: "Да", cancelText: "Отмена");
            if (hasAgree)
            {
                foreach (var id in flatIDs)
                {
                    await DeleteReservation(id);
                }
            }
        }

        private async Task OnCompare()
        {
            Loading = true;
            // The event is reported before validation, so taps that fail the count check are
            // counted too.
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_comparison_btn_Compare");

            var flatIDs = Items.Where(x => x.IsSelected)
                               .Select(x => x.FlatId)
                               .ToArray();

            // For example, 1 or 5 selected flats show this alert, while 2, 3 or 4 go on to the
            // request.
            if (flatIDs.IsNullOrEmpty() || flatIDs.Count() < 2 || flatIDs.Count() > 4)
            {
                this.Dialog.Alert("В сравнении должно присутствовать от 2 до 4 квартир", okText: "ОК");
                Loading = false;
                return;
            }

            try
            {
                var response = await _cabinetManager.CompareGenerate(flatIDs);

                // A response missing either Href or ImageUrl counts as a failure and shows a
                // generic error instead of navigating.
                if (response.IsNotNull() && response.Href.IsNotNullNorEmpty() && response.ImageUrl.IsNotNullNorEmpty())
                {
                    await this.NavigateTo<ComparisonResultViewModel, CompareResponseDto>(response);
                }
                else
                {
                    await Dialog.AlertAsync("Произошла ошибка", okText: "ОК");
                }
            }
            catch (Exceptions.BadResponceException e)
            {
                await Dialog.AlertAsync(e.Message, okText: "ОК");
            }
            finally
            {
                Loading = false;
            }
        }

        /// <summary>
        /// Being async void, no caller observes exceptions thrown from LoadData here.
        /// </summary>
        public override async void ViewAppearing()
        {
            base.ViewAppearing();

            // The selection is captured before LoadData replaces Items, then matched to the new
            // rows by FlatId.
            var selected = new System.Collections.Generic.List<BookingItemViewModel>();
            if (Items.IsNotNullNorEmpty())
            {
                selected = Items.Where(x => x.IsSelected)
                                .ToList();
            }

            // Skipped while Loading is set by a load, a deletion or a compare request, so reloads
            // do not overlap.
            if (!Loading)
            {
                await LoadData();

                if (Items.IsNotNullNorEmpty())
                {
                    foreach (var item in Items)
                    {
                        if (selected.FirstOrDefault(v => v.FlatId == item.FlatId).IsNotNull())
                        {
                            item.IsSelected = true;
                        }
                    }
                }
            }
        }
    }
}
