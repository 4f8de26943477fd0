/*
 * Lists the agent's clients and lets the user search and pick one. LoadData fetches the full list,
 * builds row view models with alphabet group headers, and keeps a copy in _allItems. SearchText
 * filters that copy locally for short queries and asks the server for longer ones. Picking a row
 * opens a contact bottom sheet built from the row's name, phone, email and avatar.
 */
using MvvmCross;
using MvvmCross.Commands;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Exceptions;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Dialogs;
using DorraVex.Core.ViewModels.Cabinet.Clients;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Cabinet
{
    public class ClientsViewModel : CabinetBasePageModel<ClientsListItemViewModel>
    {
        string _searchText;
        /// <summary>
        /// Snapshot of the last full load, used as the source for local filtering. It is taken
        /// after LoadData, so server search results never replace it.
        /// </summary>
        System.Collections.Generic.List<ClientsListItemViewModel> _allItems;


        public override string Title => AppStrings.Clients;

        public MvxAsyncCommand<ClientsListItemViewModel> SelectionChangedCommand { get; }

        /// <summary>
        /// AddClientCommand and ArchiveCommand build a new command on every read.
        /// </summary>
        public IMvxAsyncCommand AddClientCommand => new MvxAsyncCommand(NavigateTo<AddClientViewModel>);

        public IMvxAsyncCommand ArchiveCommand => new MvxAsyncCommand(NavigateTo<ArchiveClientViewModel>);

        /// <summary>
        /// Derived from Items, so it is raised explicitly after every list change below.
        /// </summary>
        public bool IsEmpty => Items.IsNullOrEmpty();

        public ClientsViewModel(Data.Managers.Cabinet.ICabinetManager cabinetManager) : base(cabinetManager)
        {
            SelectionChangedCommand = new MvxAsyncCommand<ClientsListItemViewModel>(SelectionChanged);
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                SetProperty(ref _searchText, value);
                // Queries under three characters filter the cached list in place, using a
                // case-insensitive substring match on Name. For example, "an" matches "Anna" and
                // "Ivan" locally, while "ann" goes to the server.
                if (value.Length < 3)
                {
                    Items.Clear();
                    Items.AddRange(_allItems.FindAll(item => item.Name.ToLower().Contains(value.ToLower())));
                }
                else
                {
                    // Not awaited, so the setter returns before the server results replace Items.
                    SearchClients(value);
                }
            }
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            await LoadData();
        }

        public virtual async Task LoadData()
        {
            Loading = true;

            await ExceptionInterceptor.Intercept(async () =>
            {
                if (!Connectivity.NetworkAccess.HasConnection())
                {
                    await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);

                    return;
                }

                // A null result produces an empty collection rather than leaving the previous
                // items in place.
                var result = await _cabinetManager.GetClientsListAsync();

                if (result.IsNotNull())
                {
                    InvokeOnMainThread(() =>
                    {
                        Items = new MvvmCross.ViewModels.MvxObservableCollection<ClientsListItemViewModel>(ProduceViewModels(result));
                    });
                }
                else
                {
                    InvokeOnMainThread(() =>
                    {
                        Items = new MvvmCross.ViewModels.MvxObservableCollection<ClientsListItemViewModel>();
                    });
                }
            });

            // Items is read after the interceptor finishes, so the snapshot reflects whatever
            // collection the dispatched main-thread work had assigned by then.
            _allItems = Items?.ToList();

            await RaisePropertyChanged(nameof(IsEmpty));

            Loading = false;
        }

        private async Task SearchClients(string searchText)
        {
            await ExceptionInterceptor.Intercept(async () =>
            {
                if (!Connectivity.NetworkAccess.HasConnection())
                {
                    await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);

                    return;
                }

                var result = await _cabinetManager.GetClientsListAsync(searchText);

                InvokeOnMainThread(() =>
                {
                    Items = new MvvmCross.ViewModels.MvxObservableCollection<ClientsListItemViewModel>(ProduceViewModels(result));
                });
            });
            await RaisePropertyChanged(nameof(IsEmpty));
        }

        /// <summary>
        /// Marks a row as a group header when its first character differs from the previous row's.
        /// The sentinel '.' is the starting value. For example, Anna, Alex, Boris gives true,
        /// false, true. The input order decides the groups, because the comparison is
        /// case-sensitive and only checks the previous row. A first name that starts with '.' gets
        /// no header.
        /// </summary>
        private System.Collections.Generic.List<ClientsListItemViewModel> ProduceViewModels(System.Collections.Generic.IEnumerable<Data.DTO.Cabinet.ClientSimpleDto> models)
        {
            var viewModels = new System.Collections.Generic.List<ClientsListItemViewModel>();

            var letter = '.';

            foreach (var model in models)
            {
                if (model.Name.FirstOrDefault() == letter)
                {
                    viewModels.Add(new ClientsListItemViewModel(model, false));
                }
                else
                {
                    letter = model.Name.FirstOrDefault();

                    viewModels.Add(new ClientsListItemViewModel(model, true));
                }
            }

            return viewModels;
        }

        private Task SelectionChanged(ClientsListItemViewModel client)
        {
            // The first space-separated token becomes the first name, and all the remaining tokens
            // are joined with trailing spaces. For example, "Ivan Petrov Sidorov" gives "Ivan" and
            // "Petrov Sidorov ".
            var firstName = client.Name.Split(' ').FirstOrDefault();
            var lastName = string.Empty;
            foreach (var text in client.Name.Split(' ').Skip(1))
            {
                lastName += text + " ";
            }

            // Without a phone and without an email, no sheet is shown.
            if (!client.Phone.IsNotNullNorEmpty() && !client.Email.IsNotNullNorEmpty())
            {
                return Task.CompletedTask;
            }

            Mvx.IoCProvider.Resolve<IBottomSheetService>().ShowPersonBottomSheet(firstName, lastName, client.Avatar, client.Phone, client.Email);
            return Task.CompletedTask;
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
        }
    }
}
