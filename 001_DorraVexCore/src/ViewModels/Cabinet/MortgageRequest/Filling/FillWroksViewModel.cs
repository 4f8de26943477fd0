/*
 * Loads the work places of a mortgage request, shows one editable item per place, lets the user
 * add blank extra places or delete places, and saves the whole list back. The token comes from
 * Prepare, and Initialize, AddWork, DeleteWork and Save all pass it to the manager, so Prepare
 * must run first. Initialize also fetches a mortgage directory that every item receives, including
 * items added later. Each item gets DeleteWorkHandler as its delete callback. The Loading flag
 * makes Add and Save ignore taps while a load, delete or save is running. Server calls run inside
 * ExceptionInterceptor and are skipped, with an alert, when there is no network.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.Entity.MortgageRequest.Fill;
using DorraVex.Core.Data.Managers.MortgageRequest;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.Cabinet.MortgageRequest.Filling.Items;
using DorraVex.Core.ViewModels.NavigationArgs.Mortgage;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Cabinet.MortgageRequest.Filling
{
    public class FillWroksViewModel : BasePageModel<MortgageRequestNavigationArgs>
    {
        private readonly IMortgageRequestManager _mortgageRequestManager;
        /// <summary>
        /// Filled by Initialize and null until then; OnAddWork hands it as is to each new item.
        /// </summary>
        private MortgageDirectoryEntity _mortgageDirectory;

        /// <summary>
        /// Set only in Prepare and passed to every manager call.
        /// </summary>
        private string _token;

        /// <summary>
        /// Starts as an empty collection from the constructor, so the page binds to something
        /// before Initialize finishes.
        /// </summary>
        private MvxObservableCollection<FillingWorkItemViewModel> _items;

        private ISafeAsyncCommand _addWorkCommand;

        private ISafeAsyncCommand _saveCommand;

        public override string Title => AppStrings.WorksString;

        public MvxObservableCollection<FillingWorkItemViewModel> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        public FillWroksViewModel(IMortgageRequestManager mortgageRequestManager)
        {
            _mortgageRequestManager = mortgageRequestManager;

            Items = new MvxObservableCollection<FillingWorkItemViewModel>();
        }

        public override async Task Initialize()
        {
            // Loading is cleared only after the intercepted block returns, so it also covers the
            // no-connection early return.
            Loading = true;
            await ExceptionInterceptor.Intercept(async () =>
            {
                // Without a connection the method returns before loading, and Items stays the
                // empty collection from the constructor.
                if (!Connectivity.NetworkAccess.HasConnection())
                {
                    await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                    return;
                }

                var workPlaces = await _mortgageRequestManager.GetWorkPlacesAsync(_token);
                _mortgageDirectory = await _mortgageRequestManager.GetMortgageDirectory();

                var pageItems = new List<FillingWorkItemViewModel>();

                // With no saved places, one blank main item is shown, and it is built without a
                // delete handler.
                if (workPlaces.IsNullOrEmpty())
                {
                    pageItems.Add(new FillingWorkItemViewModel(AppStrings.MainWorkPlace, _mortgageDirectory));
                }
                else
                {
                    for (var i = 0; i < workPlaces.Count; i++)
                    {
                        // Index 0 gets the main title and later indexes are numbered by position,
                        // e.g. index 2 gives "AdditionWorkPlace (2)".
                        var title = i == 0 ? AppStrings.MainWorkPlace : $"{AppStrings.AdditionWorkPlace} ({i})";
                        var workPlaceEntity = workPlaces[i];

                        pageItems.Add(new FillingWorkItemViewModel(title, workPlaceEntity, _mortgageDirectory, DeleteWorkHandler));
                    }
                }

                // Replacing the whole collection raises one property change instead of one
                // notification per added item.
                Items = new MvxObservableCollection<FillingWorkItemViewModel>(pageItems);
            });
            Loading = false;
        }

        [SuppressMessage("ReSharper", "UnusedParameter.Global")]
        public override void Prepare(MortgageRequestNavigationArgs parameter)
        {
            // Only the token is kept; the data itself is requested later in Initialize.
            _token = parameter.Token;
        }

        public void DeleteWorkHandler(FillingWorkItemViewModel itemViewModel)
        {
            // Fire-and-forget: the caller gets control back at once, and errors are left to
            // ExceptionInterceptor. Items.Remove then runs on the caller's thread.
            _ = DeleteWork(itemViewModel);
        }

        private async Task DeleteWork(FillingWorkItemViewModel itemViewModel)
        {
            Loading = true;
            await ExceptionInterceptor.Intercept(async () =>
            {
                if (!Connectivity.NetworkAccess.HasConnection())
                {
                    _ = Dialog.Alert(AppStrings.NoInternetConnectionMessage, null, "ОК");
                    return;
                }

                // GetChanges is called here only to read IsNew; an item never saved on the server
                // is removed locally with no request.
                var entity = itemViewModel.GetChanges();

                if (entity.IsNew)
                {
                    Items.Remove(itemViewModel);
                    return;
                }

                // If the server reports failure, the item stays in the list and no message is
                // shown.
                var isSuccess = await _mortgageRequestManager.DeleteWorkPlacesAsync(_token, entity);

                if (isSuccess)
                {
                    Items.Remove(itemViewModel);
                }
            });
            Loading = false;
        }

        public ISafeAsyncCommand AddWorkCommand => _addWorkCommand ?? (_addWorkCommand = new SafeAsyncCommand(OnAddWork));

        private async Task OnAddWork()
        {
            // Ignoring the tap while Loading also keeps a new item from being built during
            // Initialize, before the directory is loaded.
            if (Loading)
            {
                return;
            }

            // The number follows the current count, so with 3 items the new one is titled "(3)";
            // existing titles are not renumbered after a delete.
            var title = $"{AppStrings.AdditionWorkPlace} ({Items.Count})";

            Items.Add(new FillingWorkItemViewModel(title, _mortgageDirectory, DeleteWorkHandler));
        }

        public ISafeAsyncCommand SaveCommand => _saveCommand ?? (_saveCommand = new SafeAsyncCommand(OnSave));

        private async Task OnSave()
        {
            if (Loading)
            {
                return;
            }

            // Validation runs before Loading is set, so an invalid item only shows its message and
            // leaves the page idle.
            if (!IsValid())
            {
                return;
            }

            Loading = true;
            await ExceptionInterceptor.Intercept(async () =>
            {
                if (!Connectivity.NetworkAccess.HasConnection())
                {
                    _ = Dialog.Alert(AppStrings.NoInternetConnectionMessage, null, "ОК");
                    return;
                }

                // Every item is sent, changed or not, so the request carries the full list of work
                // places.
                var changes = new List<WorkPlaceEntity>();

                foreach (var item in Items)
                {
                    changes.Add(item.GetChanges());
                }

                // The list is empty only when Items is empty; then the page closes without a
                // server call.
                if (!changes.Any())
                {
                    await CloseAsync();
                    return;
                }

                var isSuccess = await _mortgageRequestManager.SetWorkPlacesAsync(_token, changes);

                if (isSuccess)
                {
                    await CloseAsync();
                }
                else
                {
                    // On failure a generic error is shown and the page stays open, so the user can
                    // retry.
                    _ = Dialog.Alert(AppResources.Error, null, "ОК");
                }
            });
            Loading = false;
        }

        /// <summary>
        /// Stops at the first invalid item, so only one message is shown even when several items
        /// are invalid.
        /// </summary>
        private bool IsValid()
        {
            foreach (var item in Items)
            {
                if (!item.IsValid(out var message))
                {
                    _ = Dialog.Alert(message, null, "ОК");
                    return false;
                }
            }

            return true;
        }
    }
}
