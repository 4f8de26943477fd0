/*
 * Drives a booking form for one flat. It holds the agent, client, passport, payment-form and photo
 * fields, checks them, and sends them through ICabinetManager as a ReservationEntity. Almost every
 * property setter calls UpdateSavedReservationData, which writes the whole form as a draft through
 * IPreferencesProvider. Prepare can instead rebuild the form from that draft through
 * LoadReservationData. The shared _isLoadingValues flag stops those draft writes while the
 * constructor and LoadReservationData set many fields in a row. Action sheets and date prompts
 * from the dialog service feed user choices back into the same setters, and OnSave validates,
 * normalizes the phone, serializes the photos and posts the request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Acr.UserDialogs;
using FluentValidation;
using FluentValidation.Results;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Plugin.Media;
using Plugin.Media.Abstractions;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Entity.Cabinet;
using DorraVex.Core.Data.Entity.MortgageRequest;
using DorraVex.Core.Data.Entity.MortgageRequest.Fill;
using DorraVex.Core.Data.Managers.Cabinet;
using DorraVex.Core.Data.Managers.MortgageRequest;
using DorraVex.Core.Extensions;
using DorraVex.Core.Helpers;
using DorraVex.Core.Helpers.Validation.MortgageRequest;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.Services.RatingService;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.Cabinet.MortgageRequest.Filling;
using DorraVex.Core.ViewModels.Cabinet.MortgageRequest.Filling.Items;
using DorraVex.Core.ViewModels.Cabinet.Reservations.Data;
using DorraVex.Core.ViewModels.NavigationArgs.Cabinet;
using DorraVex.Core.ViewModels.NavigationArgs.Mortgage;
using DorraVex.Core.Providers.Preferences;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Cabinet.Reservations
{
    public class SendReservationViewModel : BasePageModel<ReservationFlatNavArgs>
    {
        protected readonly ICabinetManager _cabinetManager;
        private readonly IMortgageRequestManager _mortgageRequestManager;
        /// <summary>
        /// Built in the constructor and used twice: by SelectCreditManager for a partial check, and
        /// by IsValid for the full check before sending.
        /// </summary>
        private readonly PersonalInformationValidator _personalInformationValidator;
        private readonly IPreferencesProvider _preferencesProvider;

        /// <summary>
        /// Comes from the navigation arguments or from the saved draft, and is copied into both the
        /// draft and the sent request. It stays 0 when a draft load finds nothing.
        /// </summary>
        private int _flatId;

        /// <summary>
        /// Read by CanSelectReservation to enable SelectReservationTypeCommand. Prepare and
        /// LoadReservationData set it before the reservation type is assigned.
        /// </summary>
        private bool _canSelectReservation;

        /// <summary>
        /// Filled by InitReservationType and InitGenderType. OnSelectReservationType and
        /// OnGenderSelect build one action-sheet option per entry.
        /// </summary>
        private IList<ReservationTypeBase> _reservationTypes;
        private IList<ReservationTypeBase> _genderTypes;

        /// <summary>
        /// While true, UpdateSavedReservationData returns at once, so a batch of setter calls does
        /// not write half-built drafts. It is true through the constructor and through the body of
        /// LoadReservationData.
        /// </summary>
        private bool _isLoadingValues;
        private bool _isNeedLoadSavedData;

        public override string Title => AppStrings.Booking;

        #region -- Agent section --

        private string _agentName;
        public string AgentName
        {
            get => _agentName;
            set
            {
                SetProperty(ref _agentName, value);
                // AgentName is not among the ReservationEntity fields, so this write leaves it out
                // of the draft. LoadReservationData takes it again from AppSettings.Name.
                UpdateSavedReservationData();
            }
        }

        private ReservationTypeBase _reservationType;
        /// <summary>
        /// Derived from ReservationType, so the ReservationType setter raises a change for this
        /// property instead of for itself.
        /// </summary>
        public string ReservationTypeTitle => ReservationType?.Title;
        public ReservationTypeBase ReservationType
        {
            get => _reservationType;
            set
            {
                _reservationType = value;
                RaisePropertyChanged(() => ReservationTypeTitle);

                // The check compares the localized title, so any type whose title is not the
                // online string counts as offline and shows the passport photo block.
                if (value.Title == AppStrings.ReservationTypeOnline)
                {
                    ShowPasportPhoto = false;
                }
                else
                {
                    ShowPasportPhoto = true;
                }
                UpdateSavedReservationData();
            }
        }

        private bool _showPasportPhoto;
        public bool ShowPasportPhoto
        {
            get => _showPasportPhoto;
            set
            {
                _showPasportPhoto = value;
                RaisePropertyChanged(() => ShowPasportPhoto);
            }
        }


        /// <summary>
        /// These are the values sent as PaymentForm and stored in the draft.
        /// SetPaymentFormFromApiValue matches the same three strings when a draft is loaded.
        /// </summary>
        public const string PaymentFormFullApiValue = "full";
        public const string PaymentFormInstallmentApiValue = "installment";
        public const string PaymentFormMortgageApiValue = "mortgage";

        private string _currentPaymentFormTitle;
        public string CurrentPaymentFormTitle => _currentPaymentFormTitle;
        private string _currentPaymentFormApiValue;
        public string CurrentPaymentFormApiValue => _currentPaymentFormApiValue;

        /// <summary>
        /// After any of the three Set methods runs, exactly one of these flags is true. The
        /// properties have no setters, so the select commands are the only way to change them.
        /// </summary>
        private bool _paymentFormFullSelected;
        public bool PaymentFormFullSelected => _paymentFormFullSelected;
        private bool _paymentFormMortgageSelected;
        public bool PaymentFormMortgageSelected => _paymentFormMortgageSelected;
        private bool _paymentFormInstallmentSelected;
        public bool PaymentFormInstallmentSelected => _paymentFormInstallmentSelected;


        private IMvxCommand _selectFullPaymentFormCommand;
        public IMvxCommand SelectFullPaymentFormCommand => _selectFullPaymentFormCommand ?? (_selectFullPaymentFormCommand = new MvxCommand(SetPaymentFormFullSelected));

        private IMvxCommand _selectMortgagePaymentFormCommand;
        public IMvxCommand SelectMortgagePaymentFormCommand => _selectMortgagePaymentFormCommand ?? (_selectMortgagePaymentFormCommand = new MvxCommand(SetPaymentFormMortgageSelected));

        private IMvxCommand _selectInstallmentPaymentFormCommand;
        public IMvxCommand SelectInstallmentPaymentFormCommand => _selectInstallmentPaymentFormCommand ?? (_selectInstallmentPaymentFormCommand = new MvxCommand(SetPaymentFormInstallmentSelected));

        private ISafeAsyncCommand _selectCreditManagerCommand;
        public ISafeAsyncCommand SelectCreditManagerCommand => _selectCreditManagerCommand ?? (_selectCreditManagerCommand = new SafeAsyncCommand(SelectCreditManager));

        private CreditManagerEntity _selectedCreditManager;
        public CreditManagerEntity SelectedCreditManager
        {
            get => _selectedCreditManager;
            set => SetProperty(ref _selectedCreditManager, value);
        }

        /// <summary>
        /// If full payment is already selected, the method returns without raising events or
        /// rewriting the draft. Calling it twice in a row therefore saves once. The same early
        /// return appears in the mortgage and installment variants.
        /// </summary>
        public void SetPaymentFormFullSelected()
        {
            if (_paymentFormFullSelected) return;
            _currentPaymentFormApiValue = PaymentFormFullApiValue;
            _currentPaymentFormTitle = AppStrings.ReservationPaymentFormFull;
            _paymentFormFullSelected = true;
            _paymentFormMortgageSelected = false;
            _paymentFormInstallmentSelected = false;

            RaiseAllPaymentFormProperties();
            UpdateSavedReservationData();
        }

        public void SetPaymentFormMortgageSelected()
        {
            if (_paymentFormMortgageSelected) return;
            _currentPaymentFormApiValue = PaymentFormMortgageApiValue;
            _currentPaymentFormTitle = AppStrings.ReservationPaymentFormMortgage;
            _paymentFormFullSelected = false;
            _paymentFormMortgageSelected = true;
            _paymentFormInstallmentSelected = false;

            RaiseAllPaymentFormProperties();
            UpdateSavedReservationData();
        }

        public void SetPaymentFormInstallmentSelected()
        {
            if (_paymentFormInstallmentSelected) return;
            _currentPaymentFormApiValue = PaymentFormInstallmentApiValue;
            _currentPaymentFormTitle = AppStrings.ReservationPaymentFormInstallment;
            _paymentFormFullSelected = false;
            _paymentFormMortgageSelected = false;
            _paymentFormInstallmentSelected = true;

            RaiseAllPaymentFormProperties();
            UpdateSavedReservationData();
        }

        /// <summary>
        /// All five properties are raised together because each Set method changes the title, the
        /// API value and all three flags at once.
        /// </summary>
        private void RaiseAllPaymentFormProperties()
        {
            RaisePropertyChanged(nameof(CurrentPaymentFormTitle));
            RaisePropertyChanged(nameof(CurrentPaymentFormApiValue));
            RaisePropertyChanged(nameof(PaymentFormFullSelected));
            RaisePropertyChanged(nameof(PaymentFormMortgageSelected));
            RaisePropertyChanged(nameof(PaymentFormInstallmentSelected));
        }

        /// <summary>
        /// The credit manager is cleared first. If full payment was already selected, the following
        /// call returns early, so no payment-form events are raised.
        /// </summary>
        public void ResetPaymentForm()
        {
            SelectedCreditManager = null;
            SetPaymentFormFullSelected();
        }

        /// <summary>
        /// A value that matches none of the three constants, including null or empty, leaves the
        /// current form. The constructor has already set that form to full.
        /// </summary>
        private void SetPaymentFormFromApiValue(string apiValue)
        {
            if (apiValue == PaymentFormFullApiValue)
            {
                SetPaymentFormFullSelected();
                return;
            }
            if (apiValue == PaymentFormMortgageApiValue)
            {
                SetPaymentFormMortgageSelected();
                return;
            }
            if (apiValue == PaymentFormInstallmentApiValue)
            {
                SetPaymentFormInstallmentSelected();
            }
        }

        /// <summary>
        /// Checks name, surname and phone with the shared validator before opening the
        /// credit-manager list. If the check fails, the screen shows an alert instead of
        /// navigating.
        /// </summary>
        private async Task SelectCreditManager()
        {
            var validationModel = new PersonalInformation
            {
                Name = Name,
                Surname = Surname,
                Phone = Phone,

                Patronymic = "NOT EMPTY",
                Birthday = "NOT EMPTY",
                Gender = "NOT EMPTY",
                PaymentForm = "NOT EMPTY",
            };

            ValidationResult validationResult = await _personalInformationValidator.ValidateAsync(validationModel);
            if (!validationResult.IsValid)
            {
                // Each validation failure message is appended on its own line under a fixed
                // header, so every missing field is listed at once.
                StringBuilder stringBuilder = new StringBuilder("Для выбора менеджера кредитованиия укажите следующие данные клиента:\n");
                foreach (var failure in validationResult.Errors)
                {
                    stringBuilder.Append(failure.ErrorMessage).Append("\n");
                }
                Dialog.Alert(stringBuilder.ToString(), "Заполните данные", "ОК");
                return;
            }

            // The birthday goes out as yyyy-MM-dd in the invariant culture, so 7 May 1990 becomes
            // 1990-05-07. The current selection is passed so the list can start from it.
            CreditManagerListArgs args = new CreditManagerListArgs(_flatId, Name, Surname, Phone)
            {
                Patronymic = Patronymic,
                Birthday = Birthday?.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture),
                Gender = Gender,
                CreditManager = SelectedCreditManager,
            };
            // The value returned by the list screen replaces the current selection, and then the
            // draft is rewritten with it.
            CreditManagerEntity entity = await NavigationService.Navigate<CreditManagerListViewModel, CreditManagerListArgs, CreditManagerEntity>(args);
            SelectedCreditManager = entity;
            UpdateSavedReservationData();
        }

        /// <summary>
        /// Gender is derived from this value's Title, which is why the setter raises Gender and not
        /// GenderType.
        /// </summary>
        public ReservationTypeBase GenderType
        {
            get => _genderType;
            set
            {
                _genderType = value;
                RaisePropertyChanged(() => Gender);
                UpdateSavedReservationData();
            }
        }

        #endregion

        #region -- Client section --

        /// <summary>
        /// This setter and the client and passport setters after it all raise a change and then
        /// rewrite the draft, so each keystroke updates the stored reservation.
        /// </summary>
        private string _name;
        public string Name
        {
            get => _name;
            set
            {
                SetProperty(ref _name, value);
                UpdateSavedReservationData();
            }
        }

        private string _surname;
        public string Surname
        {
            get => _surname;
            set
            {
                SetProperty(ref _surname, value);
                UpdateSavedReservationData();
            }
        }

        private string _patronymic;
        public string Patronymic
        {
            get => _patronymic;
            set
            {
                SetProperty(ref _patronymic, value);
                UpdateSavedReservationData();
            }
        }

        /// <summary>
        /// Null means no date has been picked. It is sent and saved as null, and IsValid passes
        /// null to the validator in that case.
        /// </summary>
        private DateTime? _birthday;
        public DateTime? Birthday
        {
            get => _birthday;
            set
            {
                SetProperty(ref _birthday, value);
                UpdateSavedReservationData();
            }
        }

        /// <summary>
        /// Gives an empty string when no gender is chosen, and this is the value IsValid checks.
        /// </summary>
        public string Gender => GenderType?.Title ?? string.Empty;

        private string _email;
        public string Email
        {
            get => _email;
            set
            {
                SetProperty(ref _email, value);
                UpdateSavedReservationData();
            }
        }

        /// <summary>
        /// The constructor starts this at "7 ". OnSave replaces it with the ToValidePhoneNumber
        /// form before sending.
        /// </summary>
        private string _phone;
        public string Phone
        {
            get => _phone;
            set
            {
                SetProperty(ref _phone, value);
                UpdateSavedReservationData();
            }
        }

        private string _seriaDoc;
        public string SeriaDoc
        {
            get => _seriaDoc;
            set
            {
                SetProperty(ref _seriaDoc, value);
                UpdateSavedReservationData();
            }
        }

        private string _numDoc;
        public string NumDoc
        {
            get => _numDoc;
            set
            {
                SetProperty(ref _numDoc, value);
                UpdateSavedReservationData();
            }
        }

        private string _issuedBy;
        public string IssuedBy
        {
            get => _issuedBy;
            set
            {
                SetProperty(ref _issuedBy, value);
                UpdateSavedReservationData();
            }
        }

        private DateTime? _dateOfIssue;
        public DateTime? DateOfIssue
        {
            get => _dateOfIssue;
            set
            {
                SetProperty(ref _dateOfIssue, value);
                UpdateSavedReservationData();
            }
        }

        private string _kodPodrazd;
        public string KodPodrazd
        {
            get => _kodPodrazd;
            set
            {
                SetProperty(ref _kodPodrazd, value);
                UpdateSavedReservationData();
            }
        }

        private string _addressReg;
        public string AddressReg
        {
            get => _addressReg;
            set
            {
                SetProperty(ref _addressReg, value);

                // While the match flag is on, the registration address is copied into the living
                // address on every change, so the two stay equal.
                if (AddressMatch)
                    AddressLive = value;

                UpdateSavedReservationData();
            }
        }

        private string _addressLive;
        public string AddressLive
        {
            get => _addressLive;
            set
            {
                SetProperty(ref _addressLive, value);
                UpdateSavedReservationData();
            }
        }

        private bool _addressMatch;
        public bool AddressMatch
        {
            get => _addressMatch;
            set
            {
                // Switching the flag on copies the registration address once. Switching it off
                // leaves the living address as it was, ready for editing.
                SetProperty(ref _addressMatch, value);

                if (value)
                    AddressLive = AddressReg;

                UpdateSavedReservationData();
            }
        }

        #endregion

        #region -- Exsist client section --

        private ClientEntity _client;
        public ClientEntity Client
        {
            get { return _client; }
            set
            {
                // ClientName reads from Client, so it is raised here. A non-null Client adds its
                // Id as ClientId in both the draft and the sent request.
                SetProperty(ref _client, value);
                RaisePropertyChanged(() => ClientName);

                UpdateSavedReservationData();
            }
        }

        private string _clientType;
        public string ClientType
        {
            get => _clientType;
            set
            {
                SetProperty(ref _clientType, value);
                UpdateSavedReservationData();
            }
        }

        /// <summary>
        /// Set to true with the NewClient title in the constructor, and switched by
        /// OnSelectedClientType.
        /// </summary>
        private bool _isNewClient;
        public bool IsNewClient
        {
            get => _isNewClient;
            set
            {
                SetProperty(ref _isNewClient, value);
                UpdateSavedReservationData();
            }
        }

        public string ClientName => Client?.Name ?? string.Empty;

        #endregion

        #region -- Visible section

        /// <summary>
        /// Toggled by ChangePersonalSectionCommand. The draft write here does not store visibility,
        /// because ReservationEntity has no field for it.
        /// </summary>
        private bool _visiblePersonalInfo;
        public bool VisiblePersonalInfo
        {
            get { return _visiblePersonalInfo; }
            set
            {
                SetProperty(ref _visiblePersonalInfo, value);
                UpdateSavedReservationData();
            }
        }

        private bool _visiblePasportInfo;
        public bool VisiblePasportInfo
        {
            get { return _visiblePasportInfo; }
            set
            {
                SetProperty(ref _visiblePasportInfo, value);
                UpdateSavedReservationData();
            }
        }

        #endregion

        /// <summary>
        /// The collection is replaced wholesale by InitPhoto and LoadReservationData, which saves
        /// through this setter. Adding or removing items in place does not reach this setter, so
        /// those paths call UpdateSavedReservationData themselves.
        /// </summary>
        private MvxObservableCollection<FillDocumentPhotoItemViewModel> _photoItems;
        public MvxObservableCollection<FillDocumentPhotoItemViewModel> PhotoItems
        {
            get => _photoItems;
            set
            {
                SetProperty(ref _photoItems, value);
                UpdateSavedReservationData();
            }
        }

        private string _comment;
        public string Comment
        {
            get => _comment;
            set
            {
                // A value equal to the YourComment string is dropped. The previous comment is kept
                // and no draft write happens.
                if (value == AppStrings.YourComment)
                {
                    return;
                }

                SetProperty(ref _comment, value);
                UpdateSavedReservationData();
            }
        }

        public MvxCommand ClearCommand { get; }

        public SendReservationViewModel(ICabinetManager cabinetManager, IMortgageRequestManager mortgageRequestManager, IPreferencesProvider preferencesProvider)
        {
            // Raised first so that the default values set below never overwrite a stored draft
            // before Prepare decides whether to load it.
            _isLoadingValues = true;

            _cabinetManager = cabinetManager;
            _mortgageRequestManager = mortgageRequestManager;
            _personalInformationValidator = new PersonalInformationValidator();
            _preferencesProvider = preferencesProvider;

            // Marks the booking screen as open. ViewDisappeared and a failed send set it back to
            // false.
            _preferencesProvider.SetSendReservationScreenState(true);

            IsNewClient = true;
            ClientType = AppStrings.NewClient;
            Phone = "7 ";

            InitReservationType();
            InitPaymentForm();
            InitGenderType();
            // PhotoItems must exist before any draft write, because UpdateSavedReservationData
            // enumerates it. Here the loading flag still blocks the write that the setter would
            // otherwise make.
            InitPhoto();

            ClearCommand = new MvxCommand(Clear);

            _isLoadingValues = false;
        }


        #region -- Public methods --

        private void InitGenderType()
        {
            _genderTypes = ReservationGenderType.GetGender();
        }

        private void InitReservationType()
        {
            _reservationTypes = Data.ReservationType.GetReservationType();
        }

        private void InitPaymentForm()
        {
            SetPaymentFormFullSelected();
        }

        /// <summary>
        /// Starts the photo list empty. Outside loading, the PhotoItems setter also saves the empty
        /// list to the draft.
        /// </summary>
        public void InitPhoto()
        {
            List<FillDocumentPhotoItemViewModel> documents = new List<FillDocumentPhotoItemViewModel>();

            PhotoItems = new MvxObservableCollection<FillDocumentPhotoItemViewModel>(documents);
        }

        /// <summary>
        /// Raised after each photo taken or picked has been added to PhotoItems.
        /// </summary>
        public event Action PhotoElementAdded;

        public IMvxCommand BirthdaySelectCommnd => _birthdaySelectCommnd ?? (_birthdaySelectCommnd = new MvxCommand(OnBirthdaySelect));
        private IMvxCommand _birthdaySelectCommnd;

        private void OnBirthdaySelect()
        {
            var selectedDate = Birthday == DateTime.MinValue ? DateTime.Now : Birthday;
            DatePromptConfig datePromptConfig = new DatePromptConfig
            {
                SelectedDate = selectedDate,
                OnAction = OnChangeBirthdayHandler,
                iOSPickerStyle = iOSPickerStyle.Wheels
            };

            Dialog.DatePrompt(datePromptConfig);
        }

        /// <summary>
        /// Only a confirmed prompt changes Birthday. Cancelling leaves the previous value,
        /// including null.
        /// </summary>
        private void OnChangeBirthdayHandler(DatePromptResult result)
        {
            if (result.Ok)
            {
                Birthday = result.SelectedDate;
            }
        }

        public IMvxCommand DateSelectCommnd => _dateSelectCommand ?? (_dateSelectCommand = new MvxCommand(OnDateSelect));
        private IMvxCommand _dateSelectCommand;

        private void OnDateSelect()
        {
            // The prompt opens at the current issue date, or at today when none is set. Only a
            // confirmed result is stored.
            DatePromptConfig datePromptConfig = new DatePromptConfig
            {
                SelectedDate = DateOfIssue ?? DateTime.Now,
                OnAction = result => { if (result.Ok) DateOfIssue = result.SelectedDate; },
                iOSPickerStyle = iOSPickerStyle.Wheels
            };

            Dialog.DatePrompt(datePromptConfig);
        }

        public IMvxCommand SelectClientTypeCommand => _selectClientTypeCommand ?? (_selectClientTypeCommand = new MvxCommand(OnSelectClientType));
        private IMvxCommand _selectClientTypeCommand;

        /// <summary>
        /// Offers exactly two choices, new and existing client. Each choice passes its enum value
        /// and its localized title to OnSelectedClientType.
        /// </summary>
        private void OnSelectClientType()
        {
            var options = new List<ActionSheetOption>
            {
                new ActionSheetOption(AppStrings.NewClient, () => OnSelectedClientType(ReservationClientType.New, AppStrings.NewClient)),
                new ActionSheetOption(AppStrings.ExsistClient, () => OnSelectedClientType(ReservationClientType.Exsist, AppStrings.ExsistClient))
            };

            var configuration = new ActionSheetConfig
            {
                Title = AppStrings.Client,
                Options = options,
            };

            Dialog.ActionSheet(configuration);
        }

        private void OnSelectedClientType(ReservationClientType clientType, string title)
        {
            // The title is stored for display. IsNewClient is derived from the enum, not from the
            // title.
            ClientType = title;
            IsNewClient = clientType == ReservationClientType.New;

            if (IsNewClient)
            {
                // For a new client only the identity and contact fields are reset. Passport,
                // address, comment, photos and payment form keep their values.
                Client = null;
                Name = string.Empty;
                Surname = string.Empty;
                Patronymic = string.Empty;
                Phone = string.Empty;
                Email = string.Empty;
                GenderType = null;
                Birthday = null;
            }
            else
            {
                // For an existing client, control goes straight to the client picker screen.
                SelectClientCommand.Execute();
            }
        }

        public IMvxCommand SelectClientCommand => _selectClientCommand ?? (_selectClientCommand = new MvxAsyncCommand(OnSelectClient));
        private IMvxCommand _selectClientCommand;

        private async Task OnSelectClient()
        {
            // A null result leaves every field unchanged, while ClientType already shows the
            // existing-client choice.
            var result = await NavigationService.Navigate<SelectClientViewModel, ClientEntity>();
            if (result != null)
            {
                Client = result;
                Name = Client.FirstName;
                Surname = Client.LastName;
                Patronymic = Client.SecondName;
                // The picker's phone is reformatted into the same shape OnSave sends.
                Phone = ToValidePhoneNumber(Client.Phone);
                Email = Client.Email;
                // Maps the client's Sex value to one of the gender entries, so Gender shows its
                // title.
                GenderType = ReservationGenderType.Convert(Client.Sex);
                Birthday = Client.Birthday;
            }
        }

        /// <summary>
        /// Keeps only digits and the last ten of them, then formats them as a grouped number with a
        /// 7 prefix. For example, "+7 (912) 345-67-89" gives digits 79123456789, whose last ten are
        /// 9123456789, and the result is "7 (912) 345 67 89".
        /// </summary>
        private string ToValidePhoneNumber(string number)
        {
            var normalizedResult = "";

            foreach (var ch in number)
            {
                if (Char.IsNumber(ch))
                {
                    normalizedResult += ch;
                }
            }

            if (normalizedResult.IsNotNullNorEmpty())
            {
                // Math.Max keeps the start index at 0 when there are fewer than ten digits, so a
                // short number is formatted whole.
                normalizedResult = normalizedResult.Substring(Math.Max(0, normalizedResult.Length - 10));
                normalizedResult = String.Format("{0:(###) ### ## ##}", long.Parse(normalizedResult));
                return "7 " + normalizedResult;
            }

            // Input with no digits gives "7" with no trailing space, unlike the "7 " that the
            // constructor sets.
            return "7";
        }

        public IMvxCommand ChangePersonalSectionCommand => _changePersonalSectionCommand ?? (_changePersonalSectionCommand = new MvxCommand(OnChangePersonalSection));
        private IMvxCommand _changePersonalSectionCommand;

        private void OnChangePersonalSection()
        {
            VisiblePersonalInfo = !VisiblePersonalInfo;
        }

        public IMvxCommand ChangePasportSectionCommand => _changePasportSectionCommand ?? (_changePasportSectionCommand = new MvxCommand(OnChangePasportSection));
        private IMvxCommand _changePasportSectionCommand;

        private void OnChangePasportSection()
        {
            VisiblePasportInfo = !VisiblePasportInfo;
        }

        public IMvxCommand GenderSelectCommnd => _genderSelectCommnd ?? (_genderSelectCommnd = new MvxCommand(OnGenderSelect));
        private IMvxCommand _genderSelectCommnd;
        private ReservationTypeBase _genderType;

        /// <summary>
        /// Each option's lambda captures its own foreach variable, so picking an option assigns
        /// that option's gender.
        /// </summary>
        private void OnGenderSelect()
        {
            var options = new List<ActionSheetOption>();
            foreach (var genderType in _genderTypes)
            {
                options.Add(new ActionSheetOption(genderType.Title, () => GenderType = genderType));
            }

            var configuration = new ActionSheetConfig
            {
                Title = AppStrings.Gender,
                Options = options,
            };

            Dialog.ActionSheet(configuration);
        }

        /// <summary>
        /// The command is enabled only while _canSelectReservation is true. For offline-only flats,
        /// and for user types 2 and 3, the type stays as Prepare set it.
        /// </summary>
        public IMvxCommand SelectReservationTypeCommand => _selectReservationTypeCommand ?? (_selectReservationTypeCommand = new MvxCommand(OnSelectReservationType, CanSelectReservation));
        private IMvxCommand _selectReservationTypeCommand;

        private bool CanSelectReservation()
        {
            return _canSelectReservation;
        }

        private void OnSelectReservationType()
        {
            var options = new List<ActionSheetOption>();
            foreach (var reservationType in _reservationTypes)
            {
                options.Add(new ActionSheetOption(reservationType.Title, () => ReservationType = reservationType));
            }

            var configuration = new ActionSheetConfig
            {
                Title = AppStrings.ReservationTypeTitle,
                Options = options,
            };

            Dialog.ActionSheet(configuration);
        }

        public ISafeAsyncCommand SaveCommand => _saveCommand ?? (_saveCommand = new SafeAsyncCommand(OnSave));
        private ISafeAsyncCommand _saveCommand;

        private async Task OnSave()
        {
            // The send-button analytics event is reported before validation, so taps that fail
            // validation are counted too.
            var analyticsService = Mvx.IoCProvider.Resolve<IAnalyticsService>();
            analyticsService.Report("page_booking_btn_SendBooking");

            // Only the first failing check is shown to the user. IsValid stops at the first
            // failure.
            if (!IsValid(out var message))
            {
                Dialog.Alert(message, "Заполните данные", "ОК");
                return;
            }

            // The phone is normalized before the entity is built. This assignment also rewrites
            // the draft with the normalized number.
            Phone = ToValidePhoneNumber(Phone);

            Loading = true;

            await ExceptionInterceptor.Intercept(async () =>
            {
                // Returning here leaves only the intercepted block, and Loading is still cleared
                // below.
                if (!Xamarin.Essentials.Connectivity.NetworkAccess.HasConnection())
                {
                    Dialog.Alert(AppStrings.NoInternetConnectionMessage, null, "ОК");
                    return;
                }

                // The fields mirror the draft in UpdateSavedReservationData. The difference is
                // Documents: here each photo file is read and sent as a base64 data URI, while the
                // draft stores only file paths.
                ReservationEntity reservation = new ReservationEntity
                {
                    FlatId = _flatId,
                    Name = Name ?? string.Empty,
                    Surname = Surname ?? string.Empty,
                    Patronymic = Patronymic ?? string.Empty,
                    Sex = GenderType?.Value ?? string.Empty,
                    Birthday = Birthday,
                    Email = Email ?? string.Empty,
                    Phone = Phone ?? string.Empty,
                    SeriaDoc = SeriaDoc ?? string.Empty,
                    NumDoc = NumDoc ?? string.Empty,
                    IssuedBy = IssuedBy ?? string.Empty,
                    DateOfIssue = DateOfIssue,
                    KodPodrazd = KodPodrazd ?? string.Empty,
                    AddressReg = AddressReg ?? string.Empty,
                    AddressLive = AddressLive ?? string.Empty,
                    AddressMatch = AddressMatch,
                    ReservationType = ReservationType?.Value ?? string.Empty,
                    PaymentForm = CurrentPaymentFormApiValue,
                    Documents = PhotoItems.Select(item => SerializePhoto(item.ImageUrl)).ToArray(),
                    Comment = Comment ?? string.Empty,
                    CreditManager = SelectedCreditManager,
                };

                // ClientId is set only when a client has been chosen from the picker or restored
                // from the draft.
                if (Client != null)
                {
                    reservation.ClientId = Client.Id;
                }

                var pushAnalyticsService = Mvx.IoCProvider.Resolve<IAnalyticsService>();
                pushAnalyticsService.Report("BookingFlat");

                ReservationResultEntity result = await _cabinetManager.SendReservationRequest(reservation);
                // On failure the server message is shown and the screen-open flag is cleared,
                // while the form and its draft stay as they were.
                if (!result.IsSuccess)
                {
                    Dialog.Alert(result.ErrorMessage, AppStrings.ReservationFailMessage, "ОК");
                    _preferencesProvider.SetSendReservationScreenState(false);
                }
                else
                {
                    // The server's success message is shown when it has one, otherwise the default
                    // text. Pressing OK closes this screen.
                    AlertConfig alertConfig = new AlertConfig
                    {
                        Title = AppStrings.DoneString,
                        OkText = "ОК",
                        Message = string.IsNullOrEmpty(result.SuccessMessage) ? AppStrings.ReservationSuccessMessage : result.SuccessMessage,
                        OnAction = async () => await CloseAsync()
                    };
                    Dialog.Alert(alertConfig);

                    var successAnalyticsService = Mvx.IoCProvider.Resolve<IAnalyticsService>();
                    successAnalyticsService.Report("page_booking_btn_SendBooking_#Success");

                    var ratingService = Mvx.IoCProvider.Resolve<IRatingService>();
                    // After a successful booking, the rating service's booking_success trigger
                    // fires.
                    ratingService.RateTriggerFire("booking_success", false);
                }
            });

            // Cleared after the intercepted block completes, whichever branch ran inside it.
            Loading = false;
        }

        /// <summary>
        /// Checks run in a fixed order: reservation type, then the personal-information validator,
        /// then the credit manager for mortgage. The first failure sets message and returns false.
        /// </summary>
        private bool IsValid(out string message)
        {
            message = string.Empty;

            if (ReservationType == null)
            {
                message = AppStrings.NotSelectReservationType;
                return false;
            }

            // The birthday is formatted with ToShortDateString in the current culture, unlike the
            // invariant yyyy-MM-dd used for the credit-manager list. PaymentForm gets the
            // localized title rather than the API value.
            var personalInformationModel = new PersonalInformation
            {
                Name = Name,
                Surname = Surname,
                Patronymic = Patronymic,
                Phone = Phone,
                Birthday = Birthday?.ToShortDateString(),
                PaymentForm = CurrentPaymentFormTitle,
                Gender = Gender
            };

            var validationResults = new List<ValidationResult>
            {
                _personalInformationValidator.Validate(personalInformationModel)
            };

            foreach (var validationResult in validationResults)
            {
                if (!validationResult.IsValid)
                {
                    message = validationResult.Errors.First().ErrorMessage;
                    return false;
                }
            }

            // Mortgage payment needs a credit manager, which can only be chosen through
            // SelectCreditManager. Full and installment payment need none.
            if (PaymentFormMortgageSelected && SelectedCreditManager == null)
            {
                message = AppStrings.MustSelectCreditManager;
                return false;
            }

            return true;
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();

            // Clears the screen-open flag that the constructor set to true.
            _preferencesProvider.SetSendReservationScreenState(false);
        }

        public async override void Prepare(ReservationFlatNavArgs parameter)
        {
            // When the arguments ask for saved data, the flat id, type and everything else come
            // from the draft, and the rest of Prepare is skipped.
            if (parameter.LoadSavedData)
            {
                LoadReservationData();
                return;
            }

            _flatId = parameter.FlatId;
            AgentName = AppSettings.Name;

            // Flats open to online booking start as online and let the user switch type. All other
            // flats are fixed to offline.
            if (parameter.IsAvailableOnlineBooking)
            {
                _canSelectReservation = true;
                ReservationType = new Data.ReservationType(AppStrings.ReservationTypeOnline, "online");
            }
            else
            {
                _canSelectReservation = false;
                ReservationType = new Data.ReservationType(AppStrings.ReservationTypeOffline, "offline");
            }

            // For user types 2 and 3 the rule is stricter. An online-capable flat is locked to
            // online, and any other flat shows an alert and closes the screen.
            if (AppSettings.UserType == 2 || AppSettings.UserType == 3)
            {
                if (parameter.IsAvailableOnlineBooking)
                {
                    _canSelectReservation = false;
                    ReservationType = new Data.ReservationType(AppStrings.ReservationTypeOnline, "online");
                }
                else
                {
                    await Dialog.CloseWithAlert("Бронирование данной квартиры недоступно", CloseAsync);
                }
            }


            // The setters above already saved as they ran, because the loading flag is off by now.
            // This call stores the final flat id and type together.
            UpdateSavedReservationData();
        }

        #endregion


        public ISafeAsyncCommand AddPhotoCommand => _addPhotoCommand ?? (_addPhotoCommand = new SafeAsyncCommand(OnAddPhoto));
        private ISafeAsyncCommand _addPhotoCommand;

        private async Task OnAddPhoto()
        {
            // At most 10 photos can be attached. At 10 or more, the alert is shown instead of the
            // source picker.
            if (PhotoItems.Count() >= 10)
            {
                await Dialog.AlertAsync("Вы можете прикрепить не более 10 изображений", null, "OK");
                return;
            }

            var options = new List<ActionSheetOption>
            {
                new ActionSheetOption("Выбрать фотографию", async () => await OnChoosePhotoAsync()),
                new ActionSheetOption("Сделать снимок", async () => await OnTakePhotoAsync())
            };

            var config = new ActionSheetConfig
            {
                Options = options,
                Cancel = new ActionSheetOption(AppResources.Cancel)
            };

            Dialog.ActionSheet(config);
        }

        private async Task OnTakePhotoAsync()
        {
            // Camera photos are saved at medium size and quality 80. Gallery picks use the same
            // settings.
            var config = new StoreCameraMediaOptions()
            {
                CompressionQuality = 80,
                PhotoSize = PhotoSize.Medium
            };

            // The main-thread action is not awaited, so this task finishes before the camera
            // returns. The photo is added later from inside the action.
            InvokeOnMainThread(async () =>
            {
                MediaFile mediaFile = await CrossMedia.Current.TakePhotoAsync(config);
                // A null media file adds nothing. Otherwise its path becomes the item's preview,
                // and listeners and the draft are updated.
                if (mediaFile.IsNotNull())
                {
                    PhotoItems.Add(new FillDocumentPhotoItemViewModel(new MortgageDocumentEntity { Preview = mediaFile.Path }, OnDeletePhoto, OnPreview));
                    PhotoElementAdded?.Invoke();
                    UpdateSavedReservationData();
                }
            });
        }

        private async Task OnChoosePhotoAsync()
        {
            var config = new PickMediaOptions()
            {
                PhotoSize = PhotoSize.Medium,
                CompressionQuality = 80
            };

            InvokeOnMainThread(async () =>
            {
                MediaFile mediaFile = await CrossMedia.Current.PickPhotoAsync(config);
                if (mediaFile.IsNotNull())
                {
                    PhotoItems.Add(new FillDocumentPhotoItemViewModel(new MortgageDocumentEntity { Preview = mediaFile.Path }, OnDeletePhoto, OnPreview));
                    PhotoElementAdded?.Invoke();
                    UpdateSavedReservationData();
                }
            });
        }

        /// <summary>
        /// Opens the preview screen for the tapped photo's ImageUrl. The navigation is not awaited.
        /// </summary>
        private void OnPreview(FillDocumentPhotoItemViewModel photoItemViewModel)
        {
            DocumentPreviewNavigationArgs args = new DocumentPreviewNavigationArgs { ImageUrl = photoItemViewModel.ImageUrl };
            NavigationService.Navigate<PreviewDocumentViewModel, DocumentPreviewNavigationArgs>(args);
        }

        /// <summary>
        /// Passed to every photo item as its delete callback. The item is removed and the draft
        /// rewritten only after the user confirms.
        /// </summary>
        protected void OnDeletePhoto(FillDocumentPhotoItemViewModel viewModel)
        {
            var config = new ConfirmConfig()
            {
                Message = "Удалить изображение?",
                CancelText = AppResources.Cancel,
                OkText = "ОК",
                OnAction = (isConfirm) =>
                {
                    if (isConfirm)
                    {
                        PhotoItems.Remove(viewModel);
                        UpdateSavedReservationData();
                    }
                }
            };

            Dialog.Confirm(config);
        }

        /// <summary>
        /// Reads the whole file and returns it as a data URI with a JPEG type whatever the file
        /// holds. For example, a 3-byte file becomes 4 base64 characters after the prefix.
        /// </summary>
        private string SerializePhoto(string fileUrl)
        {
            using (FileStream fileStream = File.OpenRead(fileUrl))
            {
                byte[] fileData = new byte[fileStream.Length];

                fileStream.Read(fileData, 0, fileData.Length);

                string encoded = System.Convert.ToBase64String(fileData);
                return "data:image/jpeg;base64," + encoded;
            }
        }

        #region -- Save logic --

        /// <summary>
        /// Rebuilds a full ReservationEntity from the current properties and stores it as the
        /// draft. Documents are kept as the items' ImageUrl values, which LoadReservationData turns
        /// back into photo items. Null strings are stored as empty.
        /// </summary>
        private void UpdateSavedReservationData()
        {
            if (_isLoadingValues)
            {
                return;
            }

            ReservationEntity reservation = new ReservationEntity
            {
                FlatId = _flatId,
                Name = Name ?? string.Empty,
                Surname = Surname ?? string.Empty,
                Patronymic = Patronymic ?? string.Empty,
                Sex = GenderType?.Value ?? string.Empty,
                Birthday = Birthday,
                Email = Email ?? string.Empty,
                Phone = Phone ?? string.Empty,
                SeriaDoc = SeriaDoc ?? string.Empty,
                NumDoc = NumDoc ?? string.Empty,
                IssuedBy = IssuedBy ?? string.Empty,
                DateOfIssue = DateOfIssue,
                KodPodrazd = KodPodrazd ?? string.Empty,
                AddressReg = AddressReg ?? string.Empty,
                AddressLive = AddressLive ?? string.Empty,
                AddressMatch = AddressMatch,
                ReservationType = ReservationType?.Value ?? string.Empty,
                PaymentForm = CurrentPaymentFormApiValue,
                Documents = PhotoItems.Select(item => item.ImageUrl).ToArray(),
                Comment = Comment ?? string.Empty,
                CreditManager = SelectedCreditManager,
            };

            if (Client != null)
            {
                reservation.ClientId = Client.Id;
            }

            _preferencesProvider.SetReservationData(reservation);
        }

        private void LoadReservationData()
        {
            ReservationEntity reservation = _preferencesProvider.GetReservationData();
            // Without a stored draft nothing is restored. The form keeps the constructor defaults
            // and _flatId stays 0.
            if (reservation.IsNull())
            {
                return;
            }

            // Set here because the constructor already cleared it. Without it, each restore
            // assignment below would overwrite the stored draft with a half-filled one.
            _isLoadingValues = true;

            _flatId = reservation.FlatId;
            // A ClientId of 0 means no client. Otherwise only the Id is restored, so ClientName
            // stays empty.
            if (reservation.ClientId != 0)
            {
                Client = new ClientEntity { Id = reservation.ClientId };
            }
            Name = reservation.Name ?? string.Empty;
            Surname = reservation.Surname ?? string.Empty;
            Patronymic = reservation.Patronymic ?? string.Empty;
            // Gender is converted only for non-empty stored values. An empty value leaves
            // GenderType unset.
            if (reservation.Sex.IsNotNullNorEmpty())
            {
                GenderType = ReservationGenderType.Convert(reservation.Sex);
            }
            Birthday = reservation.Birthday;
            Email = reservation.Email ?? string.Empty;
            Phone = reservation.Phone ?? string.Empty;
            SeriaDoc = reservation.SeriaDoc ?? string.Empty;
            NumDoc = reservation.NumDoc ?? string.Empty;
            IssuedBy = reservation.IssuedBy ?? string.Empty;
            DateOfIssue = reservation.DateOfIssue;
            KodPodrazd = reservation.KodPodrazd ?? string.Empty;
            // The registration address is set while the match flag still holds its previous value.
            // The match flag is restored last, and when it is true it copies the registration
            // address over the living one.
            AddressReg = reservation.AddressReg ?? string.Empty;
            AddressLive = reservation.AddressLive ?? string.Empty;
            AddressMatch = reservation.AddressMatch;
            // Not null-coalesced like the other strings, and passes through the setter's
            // YourComment filter.
            Comment = reservation.Comment;
            SelectedCreditManager = reservation.CreditManager;

            SetPaymentFormFromApiValue(reservation.PaymentForm);

            // Each stored path becomes a photo item with the same delete and preview callbacks as
            // newly added photos.
            var loadedDocs = reservation.Documents.Select(item => new FillDocumentPhotoItemViewModel(new MortgageDocumentEntity { Preview = item }, OnDeletePhoto, OnPreview));
            PhotoItems = new MvxObservableCollection<FillDocumentPhotoItemViewModel>(loadedDocs);

            AgentName = AppSettings.Name;

            // _canSelectReservation is restored from the draft before the type, so it gates the
            // type command as it does in Prepare.
            _canSelectReservation = reservation.IsAvailableOnlineBooking;
            // Only "online" and "offline" are matched. Any other stored value leaves
            // ReservationType unset, so IsValid will reject the form.
            if (reservation.ReservationType == "online")
            {
                ReservationType = new Data.ReservationType(AppStrings.ReservationTypeOnline, "online");
            }
            if (reservation.ReservationType == "offline")
            {
                ReservationType = new Data.ReservationType(AppStrings.ReservationTypeOffline, "offline");
            }

            _isNeedLoadSavedData = false;

            // The flag is cleared without a final save, so the draft stays exactly as loaded until
            // the next field change.
            _isLoadingValues = false;
        }

        /// <summary>
        /// Wired to ClearCommand. Each setter below runs with the loading flag off, so the draft is
        /// rewritten step by step and ends equal to the cleared form.
        /// </summary>
        private void Clear()
        {
            // This only reloads the type list. ReservationType, _flatId, AgentName and the
            // client-type choice keep their current values.
            InitReservationType();
            // Clears the credit manager and returns to full payment.
            ResetPaymentForm();
            InitGenderType();
            InitPhoto();
            Client = null;
            Name = string.Empty;
            Surname = string.Empty;
            Patronymic = string.Empty;
            Phone = string.Empty;
            Email = string.Empty;
            GenderType = null;
            Birthday = null;
            SeriaDoc = string.Empty;
            NumDoc = string.Empty;
            IssuedBy = string.Empty;
            DateOfIssue = null;
            KodPodrazd = string.Empty;
            AddressReg = string.Empty;
            AddressLive = string.Empty;
            AddressMatch = false;
            Comment = string.Empty;
        }

        #endregion
    }
}
