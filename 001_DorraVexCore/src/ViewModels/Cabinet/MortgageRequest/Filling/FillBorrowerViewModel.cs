/*
 * Shows the borrower section of a mortgage request as six fixed checklist rows and opens the
 * editing page for each row. Prepare stores the navigation args, and their Token is used by both
 * the status fetch and every child page, so Prepare must run before the view appears. Each time
 * the view appears, GetFillStatus runs in the background, asks the manager for the fill status and
 * copies one flag per row into IsCompleted, so finishing a section and coming back refreshes the
 * checklist. A tapped row goes through ItemClickCommand to OnItemClick, which chooses the target
 * page by ItemType.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Managers.MortgageRequest;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.Cabinet.MortgageRequest.Filling.Items;
using DorraVex.Core.ViewModels.NavigationArgs.Mortgage;
using Xamarin.Essentials;
using DorraVex.Core.Resources;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Extensions;
using DorraVex.Core.ViewModels.NavigationArgs;

namespace DorraVex.Core.ViewModels.Cabinet.MortgageRequest.Filling
{
    public class FillBorrowerViewModel: BasePageModel<MortgageRequestNavigationArgs>
    {
        /// <summary>
        /// Set only in Prepare and null until then; GetFillStatus and OnItemClick both read its
        /// Token without a null check.
        /// </summary>
        private MortgageRequestNavigationArgs _mortgageRequest;
        private readonly IMortgageRequestManager _mortgageRequestManager;
        private MvxObservableCollection<FillingItemViewModel> _items;
        private IMvxCommand<FillingItemViewModel> _itemClickCommand;

        public override string Title => AppStrings.BorrowerString;

        public MvxObservableCollection<FillingItemViewModel> Items { get => _items; set => SetProperty(ref _items, value); }

        public FillBorrowerViewModel(IMortgageRequestManager mortgageRequestManager)
        {
            _mortgageRequestManager = mortgageRequestManager;

            // The row list is fixed here. GetFillStatus and OnItemClick handle only these six
            // ItemType values, so a row with any other type would get no status and no navigation.
            Items = new MvxObservableCollection<FillingItemViewModel>
            {
                new FillingItemViewModel{ Title = AppStrings.PersonalDataString, ItemType = FillingItemType.PersonalData },
                new FillingItemViewModel{ Title = AppStrings.MortgageFillWorkPlacesString, ItemType = FillingItemType.WorkPlaces },
                new FillingItemViewModel{ Title = AppStrings.MortgageFillEstatesString, ItemType = FillingItemType.Estates },
                new FillingItemViewModel{ Title = AppStrings.MortgageFillTransportsString, ItemType = FillingItemType.Transports },
                new FillingItemViewModel{ Title = AppStrings.PassportsDataString, ItemType = FillingItemType.Passport },
                new FillingItemViewModel{ Title = AppStrings.MortgageFillDocumentsString, ItemType = FillingItemType.Documents },
            };
        }

        public override void Prepare(MortgageRequestNavigationArgs parameter)
        {
            _mortgageRequest = parameter;
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            // Not awaited, so ViewAppearing returns at once while the status request runs on a
            // thread-pool thread.
            Task.Run(GetFillStatus);
        }

        public async Task GetFillStatus()
        {
            // Loading is cleared after the interceptor returns, including after the offline early
            // return inside it.
            Loading = true;

            await ExceptionInterceptor.Intercept(async () =>
            {
                // When offline, the alert is shown and the request is skipped, so every
                // IsCompleted keeps its previous value.
                if (!Connectivity.NetworkAccess.HasConnection())
                {
                    await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                    return;
                }

                var entity = await _mortgageRequestManager.GetFillStatusAsync(_mortgageRequest.Token);

                // A null status leaves every row's completion flag as it was.
                if (entity != null)
                {
                    foreach (var item in (System.Collections.Generic.IEnumerable<FillingItemViewModel>)Items)
                    {
                        switch (item.ItemType)
                        {
                            case FillingItemType.PersonalData:
                                item.IsCompleted = entity.Personal;
                                break;
                            case FillingItemType.WorkPlaces:
                                item.IsCompleted = entity.Work;
                                break;
                            case FillingItemType.Estates:
                                item.IsCompleted = entity.Estate;
                                break;
                            case FillingItemType.Transports:
                                item.IsCompleted = entity.Transport;
                                break;
                            case FillingItemType.Passport:
                                item.IsCompleted = entity.Passport;
                                break;
                            case FillingItemType.Documents:
                                item.IsCompleted = entity.Documents;
                                break;
                        }
                    }
                }
            });

            Loading = false;
        }

        /// <summary>
        /// Created on first access and then cached, so the view always binds to the same command
        /// instance.
        /// </summary>
        public IMvxCommand<FillingItemViewModel> ItemClickCommand => _itemClickCommand ?? (_itemClickCommand = new MvxAsyncCommand<FillingItemViewModel>(OnItemClick));

        async Task OnItemClick(FillingItemViewModel item)
        {
            switch (item.ItemType)
            {
                case FillingItemType.PersonalData:
                    await NavigationService.Navigate<FillPersonalInformationViewModel, MortgageRequestNavigationArgs>(_mortgageRequest);
                    break;
                case FillingItemType.Passport:
                    await NavigationService.Navigate<FillPassportViewModel, MortgageRequestNavigationArgs>(_mortgageRequest);
                    break;
                case FillingItemType.WorkPlaces:
                    await NavigationService.Navigate<FillWroksViewModel, MortgageRequestNavigationArgs>(_mortgageRequest);
                    break;
                case FillingItemType.Estates:
                    // Estates and Transports open the same page, and only the Transport flag tells
                    // them apart. These args carry just the Token, not the whole request.
                    await NavigationService.Navigate<FillEstatesViewModel, EstateNavigationArgs>(new EstateNavigationArgs
                    {
                        Token = _mortgageRequest.Token
                    });
                    break;
                case FillingItemType.Transports:
                    // Same page as Estates, with Transport = true so it shows the transport list
                    // instead.
                    await NavigationService.Navigate<FillEstatesViewModel, EstateNavigationArgs>(new EstateNavigationArgs
                    {
                        Token = _mortgageRequest.Token,
                        Transport = true
                    });
                    break;
                case FillingItemType.Documents:
                    await NavigationService.Navigate<FillDocumentsViewMode, MortgageRequestNavigationArgs>(_mortgageRequest);
                    break;
            }
        }
    }
}
