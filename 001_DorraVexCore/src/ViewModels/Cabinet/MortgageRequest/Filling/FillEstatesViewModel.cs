/*
 * Edits the list of estates for one mortgage request, or the list of transports when the
 * navigation arguments set Transport. Prepare stores the token, the transport flag and the
 * matching title. Initialize then loads the saved entries, wraps each in a
 * FillingEstateItemViewModel, and shows one blank entry when none are saved. AddCommand appends
 * blank entries locally, and each item's delete callback removes it, deleting saved entries on the
 * server first. SaveCommand gathers the current changes of every item and sends them in a single
 * call, closing the page only when the server accepts them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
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
    public class FillEstatesViewModel : BasePageModel<EstateNavigationArgs>
        {
                private readonly IMortgageRequestManager _mortgageRequestManager;
                
                private string _token;
                /// <summary>
                /// The title also serves as the base label of each item: the first item shows it
                /// plain and later ones add a number.
                /// </summary>
                private string _title;
                /// <summary>
                /// Switches every manager call to transports: GetEstates, DeleteEstate and
                /// SetEstates all receive this flag.
                /// </summary>
                private bool _transport;
                
                public override string Title => _title;

                
                
                private MvxObservableCollection<FillingEstateItemViewModel> _items;

                public MvxObservableCollection<FillingEstateItemViewModel> Items
                {
                        get => _items;
                        set => SetProperty(ref _items, value);
                }

                
                
                public FillEstatesViewModel(IMortgageRequestManager mortgageRequestManager)
                {
                        _mortgageRequestManager = mortgageRequestManager;
                }

                public override void Prepare(EstateNavigationArgs parameter)
                {
                        _token = parameter.Token;
                        _title = parameter.Transport ? AppStrings.MortgageFillTransportsString : AppStrings.MortgageFillEstatesString;
                        _transport = parameter.Transport;
                }

                public override async Task Initialize()
                {
                        Loading = true;
                        await ExceptionInterceptor.Intercept(async () =>
                        {
                                if (!Connectivity.NetworkAccess.HasConnection())
                                {
                                        await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                                        return;
                                }

                                var items = await _mortgageRequestManager.GetEstates(_token, _transport);

                                var works = new List<FillingEstateItemViewModel>();
                                if (items.IsNullOrEmpty())
                                {
                                        // With nothing saved, one blank item is shown; it is built
                                        // without the delete handler.
                                        works.Add(new FillingEstateItemViewModel(_title));
                                }
                                else
                                {
                                        for (var index = 0; index < items.Count; index++)
                                        {
                                                // Numbering starts at the second item: with three
                                                // entries and title T the labels read T, T (1), T
                                                // (2).
                                                var title = index == 0 ? _title : $"{_title} ({index})";
                                                works.Add(new FillingEstateItemViewModel(title, items[index], DeleteWorkHandler));
                                        }
                                }

                                Items = new MvxObservableCollection<FillingEstateItemViewModel>(works);
                        });
                        Loading = false;
                }

                public void DeleteWorkHandler(FillingEstateItemViewModel itemViewModel)
                {
                        // Task.Run detaches the delete so the item's synchronous callback returns
                        // at once; the task is not awaited.
                        System.Threading.Tasks.Task.Run(() => DeleteWork(itemViewModel));
                }

                private async Task DeleteWork(FillingEstateItemViewModel itemViewModel)
                {
                        Loading = true;
                        await ExceptionInterceptor.Intercept(async () =>
                        {
                                if (!Connectivity.NetworkAccess.HasConnection())
                                {
                                        Dialog.Alert(AppStrings.NoInternetConnectionMessage);
                                        return;
                                }
                                
                                // Items never saved exist only locally, so they are removed
                                // without a server call; saved ones are removed only when
                                // DeleteEstate reports success, so after a refused delete the item
                                // stays in the list.
                                var entity = itemViewModel.GetChanges();
                                if (entity.IsNew)
                                {
                                        Items.Remove(itemViewModel);
                                        return;
                                }

                                if (await _mortgageRequestManager.DeleteEstate(_token, entity, _transport))
                                {
                                        Items.Remove(itemViewModel);
                                }
                        });
                        Loading = false;
                }


                private MvxCommand _addCommand;

                public MvxCommand AddCommand => _addCommand ?? (_addCommand =
                                                        new MvxCommand(OnAddAction));

                private void OnAddAction()
                {
                        // Ignored while a load or save runs, and before Initialize has built
                        // Items.
                        if (Loading || Items == null) return;
                        // The label uses the current count: with items T and T (1) shown, the new
                        // one becomes T (2).
                        var title = $"{_title} ({Items.Count})";
                        Items.Add(new FillingEstateItemViewModel(title, DeleteWorkHandler));
                }

                
                
                private ISafeAsyncCommand _saveCommand;

                public ISafeAsyncCommand SaveCommand => _saveCommand ?? (_saveCommand =
                                                                new SafeAsyncCommand(OnSave));

                private async Task OnSave()
                {
                        // Returns early while Loading is set, so another tap during a load or save
                        // does nothing.
                        if (Loading) return;
                        Loading = true;
                        await ExceptionInterceptor.Intercept(async () =>
                        {
                                if (!Connectivity.NetworkAccess.HasConnection())
                                {
                                        Dialog.Alert(AppStrings.NoInternetConnectionMessage);
                                        return;
                                }
                                
                                var entities = new List<EstateEntity>();
                                // Every item contributes its GetChanges result, including blank
                                // ones just added.
                                foreach (var item in Items)
                                {
                                        entities.Add(item.GetChanges());
                                }

                                // Reached only when Items is empty, for example after every item
                                // was deleted; the page then closes without calling the server.
                                if (!entities.Any())
                                {
                                        await CloseAsync();
                                        return;
                                }

                                // A false result keeps the page open with an error alert; true
                                // closes it.
                                if (!await _mortgageRequestManager.SetEstates(_token, entities, _transport))
                                {
                                        Dialog.Alert(AppResources.Error);
                                }
                                else
                                {
                                        await CloseAsync();
                                }
                                
                        });
                        Loading = false;
                }
        }
}
