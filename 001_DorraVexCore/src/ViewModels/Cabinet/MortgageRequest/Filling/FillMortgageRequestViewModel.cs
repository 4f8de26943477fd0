/*
 * Drives a checklist screen for a mortgage request. The constructor seeds three fixed rows: flat,
 * borrower and credit information. Initialize appends one row per co-borrower fetched with the
 * token stored by Prepare, then asks the manager for the fill status, which marks rows done and
 * can enable sending. Prepare must therefore run before Initialize. Tapping a row opens its
 * editor, returning re-queries status, a confirmed co-borrower addition rebuilds the co-borrower
 * rows, and Send saves and closes the screen with true when the save call succeeds.
 */
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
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
    public class FillMortgageRequestViewModel : BasePageModel<MortgageRequestNavigationArgs>, IMvxViewModelResult<bool>, IMvxViewModel<MortgageRequestNavigationArgs, bool>
    {
        private readonly IMortgageRequestManager _mortgageRequestManager;

        private MortgageRequestNavigationArgs _mortgageRequest;

        /// <summary>
        /// Set to true once the fill status reports both borrower and credit filled; nothing in
        /// this class sets it back to false, so sending stays enabled from then on.
        /// </summary>
        private bool _isAllComplete;

        #region Properties

        public override string Title => AppStrings.MortgageFillRequestTitle;

        private string _status;

        public string Status
        {
            get { return _status; }
            set { SetProperty(ref _status, value); }
        }

        private MvxObservableCollection<FillingItemViewModel> _items;

        public MvxObservableCollection<FillingItemViewModel> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        #endregion

        private IMvxCommand<FillingItemViewModel> _itemCliclCommand;

        private IMvxCommand _addCoborrowerCommand;

        private IMvxCommand _sendCommand;

        public FillMortgageRequestViewModel(IMortgageRequestManager mortgageRequestManager)
        {
            _mortgageRequestManager = mortgageRequestManager;

            // The initial text; nothing else in this class changes Status.
            Status = AppStrings.MortgageRequestStatusFlatChecked;

            // The flat row starts completed, the borrower and credit rows get their completion
            // from CheckStatus, and co-borrower rows are appended after these three.
            Items = new MvxObservableCollection<FillingItemViewModel>
            {
                new FillingItemViewModel
                {
                    Title = AppStrings.ApartmentString,
                    ItemType = FillingItemType.Flat,
                    IsCompleted = true
                },
                new FillingItemViewModel
                {
                    Title = AppStrings.BorrowerString,
                    ItemType = FillingItemType.Borrower,
                    IsVisible = true
                },
                new FillingItemViewModel
                {
                    Title = AppStrings.CreditInformationString,
                    ItemType = FillingItemType.CreditInfo,
                    IsVisible = true
                }
            };
        }

        public override void Prepare(MortgageRequestNavigationArgs parameter)
        {
            _mortgageRequest = parameter;
        }

        public override async Task Initialize()
        {
            // When offline, the alert is shown and the method returns before Loading is set, so
            // the list keeps only the three fixed rows and no status is fetched.
            if (!Connectivity.NetworkAccess.HasConnection())
            {
                await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                return;
            }

            Loading = true;
            // Co-borrowers are loaded before the status check so that CheckStatus runs over the
            // full list; Loading is cleared once the intercepted block returns.
            await ExceptionInterceptor.Intercept(async() =>
            {
                await InitCoBorrowers();
                await CheckStatus();
            });
            Loading = false;
        }

        /// <summary>
        /// Appends a completed co-borrower row for each returned entry, numbered from 1 in list
        /// order: two entries give "(1)" and "(2)". Existing rows are not removed here, so a reload
        /// must clear the old co-borrower rows first, as ReInitCoBorrowers does.
        /// </summary>
        private async Task InitCoBorrowers()
        {
            var coBorrowers = await _mortgageRequestManager.GetCoBorrowers(_mortgageRequest.Token);
            if (!coBorrowers.IsNullOrEmpty())
            {
                int iterator = 1;
                foreach (var coBorrower in coBorrowers)
                {
                    var itemTitle = $"{AppStrings.Coborrower} ({iterator})";

                    var item = new FillingItemViewModel
                    {
                        Title = itemTitle,
                        ItemType = FillingItemType.CoBorrower,
                        Id = coBorrower.Id,
                        IsCompleted = true
                    };

                    // The add is posted to the UI thread because the collection is bound to the
                    // view. Each iteration captures its own item, so each callback adds a
                    // different row.
                    InvokeOnMainThread(() =>
                    {
                        Items.Add(item);
                    });

                    iterator++;
                }
            }
        }

        private async Task ReInitCoBorrowers()
        {
            // The query is copied with ToList before removal, so the rows are not removed from the
            // collection while the Where query is still enumerating it.
            var coBorrowerItems = Items.Where(arg => arg.ItemType == FillingItemType.CoBorrower).ToList();

            // Reloaded also when there are no co-borrower rows yet, so the first one added shows.
            Items.RemoveItems(coBorrowerItems);

            // The rows are rebuilt with fresh numbering from the server list, then the status is
            // checked again.
            await InitCoBorrowers();
                
            await CheckStatus();
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            // This refreshes status when the user returns from an editor screen. It is skipped
            // while a load is running, such as the first Initialize, and GetFillStatus runs in the
            // background without being awaited.
            if (!Loading && Items.IsNotNullNorEmpty())
            {
                Task.Run(GetFillStatus);
            }
        }

        /// <summary>
        /// A null result changes nothing. Otherwise only the borrower and credit rows take the
        /// server flags; the flat and co-borrower rows keep their own.
        /// </summary>
        private async Task CheckStatus()
        {
            var resultCheck = await _mortgageRequestManager.GetFillStatusAsync(_mortgageRequest.Token);

            if (resultCheck != null && resultCheck.Borrower && resultCheck.Credit)
            {
                _isAllComplete = true;
                // Tells SendCommand to query CanSend again so the bound button becomes enabled.
                SendCommand.RaiseCanExecuteChanged();
            }

            if (resultCheck != null)
            {
                foreach (var item in Items)
                {
                    switch (item.ItemType)
                    {
                        case FillingItemType.Borrower:
                            item.IsCompleted = resultCheck.Borrower;
                            break;
                        case FillingItemType.CreditInfo:
                            item.IsCompleted = resultCheck.Credit;
                            break;
                    }
                }
            }
        }

        public async Task GetFillStatus()
        {
            Loading = true;
            await ExceptionInterceptor.Intercept(CheckStatus);
            Loading = false;
        }

        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // A close source that is still pending is cancelled when the view is torn down, so
            // anything awaiting its task is released.
            if (CloseCompletionSource != null && !CloseCompletionSource.Task.IsCompleted && !CloseCompletionSource.Task.IsFaulted)
            {
                CloseCompletionSource?.TrySetCanceled();

            }

            base.ViewDestroy(viewFinishing);
        }


        #region Commands

        public IMvxCommand<FillingItemViewModel> ItemClickCommand => _itemCliclCommand ??
            (_itemCliclCommand = new MvxAsyncCommand<FillingItemViewModel>(OnItemClick));

        private async Task OnItemClick(FillingItemViewModel item)
        {
            switch (item.ItemType)
            {
                case FillingItemType.Borrower:
                    await NavigationService.Navigate<FillBorrowerViewModel, MortgageRequestNavigationArgs>(_mortgageRequest);
                    break;
                case FillingItemType.CreditInfo:
                    await NavigationService.Navigate<FillCreditInformationViewModel, MortgageRequestNavigationArgs>(_mortgageRequest);
                    break;
                case FillingItemType.Flat:
                    await NavigationService.Navigate<MortgageRequestInfoViewModel, MortgageRequestNavigationArgs>(_mortgageRequest);
                    break;
                case FillingItemType.CoBorrower:
                    // Editing passes the row's Id. The bool result of this navigation is ignored
                    // here, unlike in OnAddCoborrower.
                    await NavigationService.Navigate<FillCoBorrowerViewModel,
                        CoBorrowerNavigationArgs, bool>
                        (new CoBorrowerNavigationArgs()
                        {
                            Token = _mortgageRequest.Token,
                            Id = item.Id
                        }
                   );
                    break;
            }
        }

        public IMvxCommand AddCoborrowerCommand => _addCoborrowerCommand ??
            (_addCoborrowerCommand = new MvxAsyncCommand(OnAddCoborrower));

        private async Task OnAddCoborrower()
        {
            // Unlike the edit path, no Id is set.
            bool res = await NavigationService.Navigate<FillCoBorrowerViewModel,
                CoBorrowerNavigationArgs, bool>(
                    new CoBorrowerNavigationArgs()
                    {
                        Token = _mortgageRequest.Token
                    }
                );

            // The co-borrower rows and status are reloaded only when the co-borrower screen
            // returns true.
            if (res)
            {
                Loading = true;
                await ExceptionInterceptor.Intercept(ReInitCoBorrowers);
                Loading = false;
            }
        }

        /// <summary>
        /// CanSend mirrors _isAllComplete; CheckStatus raises CanExecuteChanged when that flag
        /// turns true.
        /// </summary>
        public IMvxCommand SendCommand => _sendCommand ??
           (_sendCommand = new MvxAsyncCommand(OnSend, CanSend));

        private async Task OnSend()
        {
            Loading = true;
            await ExceptionInterceptor.Intercept(async () =>
            {
                var send = await _mortgageRequestManager
                    .SaveDataAsync(_mortgageRequest.Token);
                // A false result shows an error alert and keeps this screen open.
                if (!send)
                {
                    Dialog.Alert(AppResources.Error, null, "ОК");
                    return;
                }
                await NavigationService.Close(this, true);
            });
            Loading = false;
        }

        private bool CanSend()
        {
            return _isAllComplete;
        }
        #endregion
    }
}
