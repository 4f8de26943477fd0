/*
 * Loads and shows the full card of one deal, including flats, contract, signing, ECP, bank
 * applications and managers. Prepare receives the list-level DealEntity, keeps its parsed Id, and
 * uses its stage and status as the header. Initialize then calls LoadData, which checks
 * connectivity and fetches the full DealFullEntity. LoadData picks a date caption and block flags
 * from the stage, builds child item view models, fetches up to two managers one after another, and
 * finally raises every property change. Most getters dereference _entity directly, so they are
 * meaningful only after a load has assigned it. The commands either navigate or open a person
 * bottom sheet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using Plugin.Media;
using DorraVex.Core.Data.DTO.Cabinet;
using DorraVex.Core.Data.Entity.Cabinet;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Managers.Cabinet;
using DorraVex.Core.Extensions;
using DorraVex.Core.Helpers;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Dialogs;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.Cabinet.Deals.Deal;
using DorraVex.Core.ViewModels.Common;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.ViewModels.NavigationArgs.Complex;
using DorraVex.Core.ViewModels.SearchResults.Complex;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Cabinet.Deals
{
    public class DealViewModel : BasePageModel<DealEntity>
    {
        /// <summary>
        /// Stays 0 when the incoming Id is not an integer, because int.TryParse writes 0 on
        /// failure.
        /// </summary>
        private int _dealId;
        /// <summary>
        /// Null until the first successful fetch, and replaced by each later one.
        /// </summary>
        private DealFullEntity _entity;
        private ICabinetManager _cabinetManager;
        private IBottomSheetService _bottomSheetService;

        /// <summary>
        /// Backing flags are set by the stage switch in LoadData; the public getters also require
        /// the matching data to be present.
        /// </summary>
        private bool _showContractBlock;
        private bool _showSigningBlock;
        private bool _showEcpBlock;

        #region Header

        /// <inheritdoc />
        public override string Title { get; set; }

        /// <inheritdoc />
        public override string Subtitle { get; set; }

        #endregion

        #region Client

        /// <summary>
        /// These getters read _entity without a null check.
        /// </summary>
        public string ClientName => _entity.ClientName;
        public string ClientPhone => _entity.ClientPhone;
        public string ClientEmail => _entity.ClientEmail;

        public ICommand OpenClientBottomSheetCommand { get; }

        #endregion

        #region Info

        /// <summary>
        /// Filled only by a recognised stage in LoadData; an unknown stage leaves whatever value
        /// was there before.
        /// </summary>
        public string TimeAndDate { get; private set; }
        public string TimeAndDateTitle { get; private set; }

        /// <summary>
        /// Only DateTime.MinValue counts as hidden here.
        /// </summary>
        public bool DateHidden => _entity.Date == DateTime.MinValue;

        public string BookingFrom => _entity.BookingFrom;
        public string StageTitle => _entity?.Stage;

        /// <summary>
        /// Only the first entry of the entity's Status list is shown.
        /// </summary>
        public string StatusMainText { get; private set; }
        public string StatusMainColor { get; private set; }

        public bool ShowAdditionalStatus { get; private set; }
        public string StatusAdditionalText { get; private set; }
        public string StatusAdditionalColor { get; private set; }

        #endregion

        #region Flats

        /// <summary>
        /// Null when the entity has no flats, and FlatsCount then reports 0.
        /// </summary>
        public List<DealFlatItemViewModel> Flats { get; private set; }
        public int FlatsCount => Flats.IsNotNullNorEmpty() ? Flats.Count() : 0;

        public IMvxAsyncCommand<DealFlatItemViewModel> FlatSelectedCommand { get; }

        #endregion

        #region Bank application

        /// <summary>
        /// Assigned only when the response has bank applications, so an empty response keeps any
        /// earlier list.
        /// </summary>
        public List<BankApplicationItemViewModel> BankApplications { get; private set; }
        public int BanksCount => BankApplications.IsNotNullNorEmpty() ? BankApplications.Count() : 0;

        #endregion

        #region Cost and Payment

        /// <summary>
        /// Hidden for the show stage and shown for the other stages handled in LoadData.
        /// </summary>
        public bool ShowCostBlock { get; private set; }
        public string TotalCost
        {
            get
            {
                // A missing price and a zero price both give an empty string; otherwise the
                // extension-formatted price gets a ruble sign appended.
                if (_entity.Flats?.FirstOrDefault()?.Price != null && _entity.Flats?.FirstOrDefault()?.Price != 0)
                {
                    return _entity?.Flats?.FirstOrDefault()?.Price.ToFullCostString() + " ₽";
                }
                return string.Empty;
            }
        }
        public string PaymentType => _entity.PayType;
        /// <summary>
        /// Here a non-empty Act takes priority over Deposit, and DepositActText applies the same
        /// test so the caption and value match.
        /// </summary>
        public string DepositActTitle => _entity.Act.IsNotNullNorEmpty() ? "Акт:" : "Залог:";
        public string DepositActText => _entity.Act.IsNotNullNorEmpty() ? _entity.Act : _entity.Deposit;

        public string AppointmentStatus => _entity.AppointmentStatus;

        #endregion

        #region Info

        public string InfoText => _entity.Info;
        /// <summary>
        /// Each block flag simply mirrors whether its text is non-empty.
        /// </summary>
        public bool ShowInfoBlock => InfoText.IsNotNullNorEmpty();

        public string DescriptionText => _entity.Description;
        public bool ShowDescriptionBlock => DescriptionText.IsNotNullNorEmpty();

        #endregion

        #region Documents

        public string DocumentUrl => _entity.Documents;
        /// <summary>
        /// The same string is passed as the address to the web view in OpenDocumentAsync.
        /// </summary>
        public bool ShowDocumentBlock => DocumentUrl.IsNotNullNorEmpty();

        public ICommand OpenDocumentCommand { get; }

        #endregion

        #region Contract

        public bool ShowContractBlock
        {
            // True only when the stage enabled the block and the contract object exists; LoadData
            // sets the flag only for the commission payout stage.
            get => _showContractBlock && _entity?.Contract != null;
            private set => _showContractBlock = value;
        }

        public string ContractNumber => _entity?.Contract?.Number;
        public string ContractType => _entity?.Contract?.Type;
        public string ContractDate => _entity?.Contract?.Date;
        public string ContractTime => _entity?.Contract?.Time;
        public string ContractAmount => _entity?.Contract?.Amount;
        public string ContractPrepaidDate => _entity?.Contract?.PrepaidDate;
        public string ContractPrepaidAmount => _entity?.Contract?.PrepaidAmount;
        /// <summary>
        /// Unlike the other contract fields, a missing act amount shows "-" rather than null.
        /// </summary>
        public string ContractActAmount => _entity?.Contract?.ActAmount ?? "-";
        public string ContractActDate => _entity?.Contract?.ActDate;
        public string ContractDealPercent => _entity?.Contract?.Percent;
        public string ContractDeveloper => _entity?.Contract?.Developer;
        public string ContractMilitaryMortgage => _entity?.Contract?.IsMilitaryMortgage;
        public string ContractUsingSubsidy => _entity?.Contract?.UsingSubsidy;

        #endregion

        #region Signing

        public bool ShowSigningBlock
        {
            // Needs the stage flag and at least one non-empty signing field; with all four empty
            // the block stays hidden.
            get => _showSigningBlock && (!string.IsNullOrEmpty(SigningDate) || !string.IsNullOrEmpty(SigningTime) ||
                    !string.IsNullOrEmpty(SigningType) || !string.IsNullOrEmpty(SigningAddress));
            private set => _showSigningBlock = value;
        }

        public string SigningDate => _entity?.SigningDate;
        public string SigningTime => _entity?.SigningTime;
        public string SigningType => _entity?.SigningType;
        public string SigningAddress => _entity?.SigningAddress;

        #endregion

        #region Ecp

        public bool ShowEcpBlock
        {
            // Requires both the stage flag and a non-null Ecp object.
            get => _showEcpBlock && _entity?.Ecp != null;
            private set => _showEcpBlock = value;
        }

        public string EcpStatus => _entity?.Ecp?.Status;
        public string EcpGetting => _entity?.Ecp?.Getting;

        #endregion

        #region Managers

        public bool ShowBankApplications { get; private set; }

        /// <summary>
        /// Filled from a separate GetManager call; the first word of the full name becomes the
        /// surname and the second the name.
        /// </summary>
        public string MainManagerName { get; private set; }
        public string MainManagerSurname { get; private set; }
        public string MainManagerType { get; private set; }
        public string MainManagerAvatar { get; private set; }
        public string MainManagerPhone { get; private set; }
        public string MainManagerEmail { get; private set; }
        public ICommand ShowMainManagerBottomSheetCommand { get; }

        public string SecondManagerName { get; private set; }
        public string SecondManagerSurname { get; private set; }
        public string SecondManagerType { get; private set; }
        public string SecondManagerAvatar { get; private set; }
        public string SecondManagerPhone { get; private set; }
        public string SecondManagerEmail { get; private set; }
        /// <summary>
        /// Set only when a second manager id exists and its fetch returns non-null.
        /// </summary>
        public bool ShowSecondManager { get; private set; }
        public ICommand ShowSecondManagerBottomSheetCommand { get; }

        #endregion

        /// <summary>
        /// Commands are created once and read the current properties when they run, so they work
        /// with whatever the last load assigned.
        /// </summary>
        public DealViewModel(ICabinetManager cabinetManager, IBottomSheetService bottomSheetService)
        {
            _cabinetManager = cabinetManager;
            _bottomSheetService = bottomSheetService;

            FlatSelectedCommand = new MvxAsyncCommand<DealFlatItemViewModel>(FlatSelectedAsync);
            OpenDocumentCommand = new MvxAsyncCommand(OpenDocumentAsync);
            OpenClientBottomSheetCommand = new MvxCommand(OpenClientBottomSheet);
            ShowMainManagerBottomSheetCommand = new MvxCommand(OpenMainManagerBottomSheet);
            ShowSecondManagerBottomSheetCommand = new MvxCommand(OpenSecondManagerBottomSheet);
        }

        public override void Prepare(DealEntity parameter)
        {
            // The header is filled from the list item so it can show before the full load
            // finishes.
            int.TryParse(parameter.Id, out _dealId);

            Title = parameter.Stage;
            Subtitle = parameter.Status;
        }

        /// <inheritdoc />
        public override async Task Initialize()
        {
            // Base initialization runs first, then the data load is awaited.
            await base.Initialize();
            await LoadData();
        }

        public async Task LoadData()
        {
            // Loading is cleared only after the intercepted block and the property refresh have
            // both completed.
            Loading = true;

            await ExceptionInterceptor.Intercept(async () =>
            {
                if (!Connectivity.NetworkAccess.HasConnection())
                {
                    await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                    // This return leaves only the lambda, so RaiseAllPropertiesChanged and the
                    // Loading reset below still run.
                    return;
                }

                var result = await _cabinetManager.GetApplication(_dealId);

                if (result.IsNotNull())
                {
                    // Assigned before the switch because the cases and all later getters read
                    // _entity.
                    _entity = result;

                    // An unknown stage matches no case and leaves the caption, date and flags
                    // unchanged. Apart from ShowCostBlock, the flags are only ever set to true
                    // here.
                    switch (_entity.Stage)
                    {
                        // The show stage is the only case that includes the time and the only one
                        // that hides the cost block.
                        case "Показ":
                            TimeAndDateTitle = "Дата показа";
                            TimeAndDate = _entity.Date.ToString("HH:mm dd.MM.yyyy");
                            ShowCostBlock = false;
                            break;
                        case "Бронирование":
                            TimeAndDateTitle = "Срок бронирования";
                            TimeAndDate = _entity.Date.ToString("dd.MM.yyyy");
                            ShowCostBlock = true;
                            break;
                        case "Заявка на ипотеку":
                            TimeAndDateTitle = "Срок бронирования";
                            TimeAndDate = _entity.Date.ToString("dd.MM.yyyy");
                            ShowCostBlock = true;
                            break;
                        // The contract sign-up stage additionally enables the signing and ECP
                        // blocks, whose getters still require data.
                        case "Запись на договор":
                            TimeAndDateTitle = "Срок бронирования";
                            TimeAndDate = _entity.Date.ToString("dd.MM.yyyy");
                            ShowCostBlock = true;
                            ShowSigningBlock = true;
                            ShowEcpBlock = true;
                            break;
                        // The commission payout stage uses its own date caption and enables the
                        // contract block.
                        case "Выплата комиссии":
                            TimeAndDateTitle = "Дата аванса";
                            TimeAndDate = _entity.Date.ToString("dd.MM.yyyy");
                            ShowCostBlock = true;
                            ShowContractBlock = true;
                            break;
                    }

                    StatusMainText = _entity.Status?.FirstOrDefault()?.Status;
                    StatusMainColor = _entity.Status?.FirstOrDefault()?.StatusColor;

                    // Rebuilt on each load; the result is null when the entity has no flats.
                    Flats = _entity.Flats?
                        .Select(flat => new DealFlatItemViewModel(flat))
                        .ToList();

                    if (_entity.Managers.IsNotNullNorEmpty())
                    {

                        // The main manager is always the one at index 0 of the Managers list.
                        var mainManager = await _cabinetManager.GetManager(_entity.Managers[0].ManagerId);

                        if (mainManager.IsNotNull())
                        {
                            // The name is split on single spaces, e.g. "A B C" gives surname "A"
                            // and name "B", and "C" is dropped. An empty name leaves the array
                            // null, so the surname takes the raw value and the name becomes empty.
                            var name = mainManager.ManagerName.IsNotNullNorEmpty()
                                ? mainManager.ManagerName.Split(' ')
                                : null;
                            MainManagerSurname = name.IsNotNullNorEmpty() ? name[0] : mainManager.ManagerName;
                            MainManagerName = name.IsNotNullNorEmpty() && name.Count() > 1 ? name[1] : string.Empty;
                            MainManagerEmail = mainManager.ManagerEmail;
                            // A missing avatar is normalised to an empty string.
                            MainManagerAvatar = mainManager.ManagerAvatar.IsNotNullNorEmpty()
                                ? mainManager.ManagerAvatar
                                : string.Empty;
                            MainManagerType = mainManager.ManagerType;
                            MainManagerPhone = mainManager.ManagerPhone;
                        }

                        // Only the first two managers are used; any others are ignored.
                        if (_entity.Managers.Count() > 1)
                        {
                            var secondManager = await _cabinetManager.GetManager(_entity.Managers[1].ManagerId);

                            if (secondManager.IsNotNull())
                            {
                                var name = secondManager.ManagerName.IsNotNullNorEmpty()
                                    ? secondManager.ManagerName.Split(' ')
                                    : null;
                                SecondManagerSurname = name.IsNotNullNorEmpty() ? name[0] : secondManager.ManagerName;
                                SecondManagerName = name.IsNotNullNorEmpty() && name.Count() > 1 ? name[1] : string.Empty;
                                SecondManagerEmail = secondManager.ManagerEmail;
                                SecondManagerAvatar = secondManager.ManagerAvatar.IsNotNullNorEmpty()
                                    ? secondManager.ManagerAvatar
                                    : string.Empty;
                                SecondManagerType = secondManager.ManagerType;
                                SecondManagerPhone = secondManager.ManagerPhone;
                                ShowSecondManager = true;
                            }
                        }
                    }

                    // result and _entity refer to the same object at this point.
                    if (result.BankApplications.IsNotNullNorEmpty())
                    {
                        ShowBankApplications = true;
                        BankApplications = result.BankApplications.Select(item => new BankApplicationItemViewModel(
                            item.BankName,
                            item.Description,
                            item.Amount,
                            item.Status,
                            item.StatusColor)).ToList();
                    }
                }
            });

            // Raised after the whole load so that computed getters, such as the Show* flags, are
            // re-read together.
            await RaiseAllPropertiesChanged();
            Loading = false;
        }

        private async Task FlatSelectedAsync(DealFlatItemViewModel flat)
        {
            // Opens complex details for the chosen flat, with its id, object title and property
            // type, and BuildingType.New.
            var args = new ComplexDetailsNavigationArgs(
                flat.FlatId,
                flat.ObjectTitle,
                string.Empty,
                string.Empty,
                true,
                flat.PropertyType,
                BuildingType.New);

            await NavigateTo<ComplexDetailsViewModel, ComplexDetailsNavigationArgs>(args);
        }

        private async Task OpenDocumentAsync()
        {
            // Opens a web view with a fixed title and DocumentUrl as its address.
            await NavigateTo<WebViewViewModel, WebViewNavigationArgs>(
                new WebViewNavigationArgs("Документы", DocumentUrl));
        }

        /// <summary>
        /// Unlike the managers, the client's first word becomes the name and the remaining words
        /// joined with spaces become the surname, e.g. "A B C" gives name "A" and surname "B C".
        /// </summary>
        private void OpenClientBottomSheet()
        {
            string name = string.Empty;
            string surname = string.Empty;

            if (ClientName.IsNotNullNorEmpty())
            {
                var clientName = ClientName.Split(' ');
                name = clientName.FirstOrDefault();
                if (clientName.Length > 1)
                {
                    surname = string.Join(" ", clientName.Skip(1));
                }
            }

            // The sheet opens only when there is a phone or email to show, and the empty avatar
            // argument means no picture is passed.
            if (ClientPhone.IsNotNullNorEmpty() ||
                ClientEmail.IsNotNullNorEmpty())
            {
                _bottomSheetService.ShowPersonBottomSheet(name, surname, string.Empty, ClientPhone, ClientEmail);
            }
        }

        private void OpenMainManagerBottomSheet()
        {
            // Passes surname first and name second, following the manager split in LoadData.
            _bottomSheetService.ShowPersonBottomSheet(
                MainManagerSurname,
                MainManagerName,
                MainManagerAvatar,
                MainManagerPhone,
                MainManagerEmail);
        }

        private void OpenSecondManagerBottomSheet()
        {

            // ShowSecondManager is not checked here; with no second manager loaded, every argument
            // is null.
            _bottomSheetService.ShowPersonBottomSheet(
                SecondManagerSurname,
                SecondManagerName,
                SecondManagerAvatar,
                SecondManagerPhone,
                SecondManagerEmail);
        }
    }
}
