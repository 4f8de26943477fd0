/*
 * Backs the page where a mortgage applicant fills in personal details, education, family status
 * and work experience for one request identified by a token. Prepare stores the token, and
 * Initialize loads a reference directory and the saved answers through the mortgage request
 * manager, copying them into bindable properties. Pickers built on action sheets and date prompts
 * write the chosen values back into those properties, and four toggle commands show or hide the
 * form's sections independently. SaveCommand validates the email and surname-change date, then
 * sends every field as one combined entity under the same token and closes the page when the
 * manager reports success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using FluentValidation.Results;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.DTO.MortgageRequest.Fill;
using DorraVex.Core.Data.Entity.MortgageRequest.Fill;
using DorraVex.Core.Data.Managers.MortgageRequest;
using DorraVex.Core.Extensions;
using DorraVex.Core.Helpers.Validation.MortgageRequest;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs.Mortgage;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Cabinet.MortgageRequest.Filling
{
    public partial class FillPersonalInformationViewModel : BasePageModel<MortgageRequestNavigationArgs>
    {
        #region Fields

        /// <summary>
        /// Single data source for this page: it loads the directory and saved answers in Initialize
        /// and receives the combined entity in OnSave.
        /// </summary>
        private readonly IMortgageRequestManager _mortgageRequestManager;
        /// <summary>
        /// Created once in the constructor and used only by IsValid to check the Email property.
        /// </summary>
        private readonly EmailValidator _emailValidator;

        /// <summary>
        /// Set by Prepare and passed unchanged to both the load and the save call, so Prepare has
        /// to run before either.
        /// </summary>
        private string _token;
        /// <summary>
        /// Stays null until Initialize loads it; the gender, education type and family status
        /// pickers read their option lists from it.
        /// </summary>
        private MortgageDirectoryEntity _mortgageDirectory;
        private string _name;
        private string _surname;
        private string _patronymic;
        /// <summary>
        /// DateTime.MinValue, the default, is treated as "not chosen yet" by OnBirthdaySelect.
        /// </summary>
        private DateTime _birthday;
        private string _gender;
        private string _nationality;
        private string _email;
        private string _phone;

        private bool _isSurnameChanged;
        private string _previousSurname;
        /// <summary>
        /// Null means no date has been picked; IsValid rejects a save with IsSurnameChanged set and
        /// this still null.
        /// </summary>
        private DateTime? _surnameChangeDate;

        private string _educationType;
        private string _educationInstitution;

        private string _familyStatus;
        private bool _hasMarriageContract;
        private bool _hasChildren;
        private int _childrenCount;

        private int _totalExperience;
        private int _countWorkPlaces;
        private int _verifiedIncome;
        private int _extraIncome;
        private int _seriallyIncome;

        /// <summary>
        /// Each flag drives one collapsible section, starts false and is flipped only by its own
        /// toggle command.
        /// </summary>
        private bool _visiblePersonalInfo;
        private bool _visibleEducation;
        private bool _visibleFamilyStatus;
        private bool _visibleExperience;

        private ISafeAsyncCommand _birthdaySelectCommnd;
        private ISafeAsyncCommand _genderSelectCommnd;
        private ISafeAsyncCommand _nationalitySelectCommnd;
        private ISafeAsyncCommand _surnameChangeDateSelectCommnd;
        private ISafeAsyncCommand _educationTypeSelectCommand;
        private ISafeAsyncCommand _familyStatusSelectCommand;
        private ISafeAsyncCommand _childCountSelectCommand;

        private ISafeAsyncCommand _changePersonalSectionCommand;
        private ISafeAsyncCommand _changeEducationSectionCommand;
        private ISafeAsyncCommand _changeFamilyStatusSectionCommand;
        private ISafeAsyncCommand _changeExperienceSectionCommand;
        private ISafeAsyncCommand _saveCommand;
        #endregion //fields

        #region Properties

        public override string Title => AppStrings.PersonalDataString;

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public string Surname
        {
            get => _surname;
            set => SetProperty(ref _surname, value);
        }

        public string Patronymic
        {
            get => _patronymic;
            set => SetProperty(ref _patronymic, value);
        }

        public DateTime Birthday
        {
            get => _birthday;
            set => SetProperty(ref _birthday, value);
        }

        public string Gender
        {
            get => _gender;
            set => SetProperty(ref _gender, value);
        }

        public string Nationality
        {
            get => _nationality;
            set => SetProperty(ref _nationality, value);
        }

        public string Email
        {
            get => _email;
            set => SetProperty(ref _email, value);
        }

        public string Phone
        {
            get => _phone;
            set => SetProperty(ref _phone, value);
        }

        public bool IsSurnameChanged
        {
            get => _isSurnameChanged;
            // The setter clears SurnameChangeDate on every assignment, even when the flag keeps
            // its value, so any change to the flag forces a new date to be picked.
            set
            {
                SetProperty(ref _isSurnameChanged, value);
                SurnameChangeDate = null;
            }
        }

        public string PreviousSurname
        {
            get => _previousSurname;
            set => SetProperty(ref _previousSurname, value);
        }

        public DateTime? SurnameChangeDate
        {
            get => _surnameChangeDate;
            set => SetProperty(ref _surnameChangeDate, value);
        }

        public string EducationType
        {
            get => _educationType;
            set => SetProperty(ref _educationType, value);
        }

        public string EducationInstitution
        {
            get => _educationInstitution;
            set => SetProperty(ref _educationInstitution, value);
        }

        public string FamilyStatus
        {
            get => _familyStatus;
            set => SetProperty(ref _familyStatus, value);
        }

        public bool HasMarriageContract
        {
            get => _hasMarriageContract;
            set => SetProperty(ref _hasMarriageContract, value);
        }

        public bool HasChildren
        {
            get => _hasChildren;
            set => SetProperty(ref _hasChildren, value);
        }

        public int ChildrenCount
        {
            get => _childrenCount;
            set => SetProperty(ref _childrenCount, value);
        }

        public int TotalExperience
        {
            get => _totalExperience;
            set => SetProperty(ref _totalExperience, value);
        }

        public int CountWorkPlaces
        {
            get => _countWorkPlaces;
            set => SetProperty(ref _countWorkPlaces, value);
        }

        public int VerifiedIncome
        {
            get => _verifiedIncome;
            set => SetProperty(ref _verifiedIncome, value);
        }

        public int ExtraIncome
        {
            get => _extraIncome;
            set => SetProperty(ref _extraIncome, value);
        }

        public int SeriallyIncome
        {
            get => _seriallyIncome;
            set => SetProperty(ref _seriallyIncome, value);
        }

        public bool VisiblePersonalInfo
        {
            get => _visiblePersonalInfo;
            set => SetProperty(ref _visiblePersonalInfo, value);
        }

        public bool VisibleEducation
        {
            get => _visibleEducation;
            set => SetProperty(ref _visibleEducation, value);
        }

        public bool VisibleFamilyStatus
        {
            get => _visibleFamilyStatus;
            set => SetProperty(ref _visibleFamilyStatus, value);
        }

        public bool VisilbleExperience
        {
            get => _visibleExperience;
            set => SetProperty(ref _visibleExperience, value);
        }
        #endregion //properties

        #region Constructor

        public FillPersonalInformationViewModel(IMortgageRequestManager mortgageRequestManager)
        {
            _mortgageRequestManager = mortgageRequestManager;
            // Built here rather than injected, so every view model instance gets its own
            // validator.
            _emailValidator = new EmailValidator();
        }


        #endregion //Constructor



        public override void Prepare(MortgageRequestNavigationArgs parameter)
        {
            // A missing parameter or token becomes an empty string, which is then sent to the
            // manager as the request token.
            _token = parameter?.Token ?? string.Empty;
        }

        public override async Task Initialize()
        {
            // Loading is raised before the intercepted work and lowered after it, covering the
            // whole load including the early offline return.
            Loading = true;
            await ExceptionInterceptor.Intercept(async () =>
            {
                // When offline the user is alerted and nothing is loaded, so all properties keep
                // their defaults and the directory stays null.
                if (!Connectivity.NetworkAccess.HasConnection())
                {
                    await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                    return;
                }

                // The directory is fetched before the saved answers because the pickers depend on
                // it even when the request has no saved data yet.
                _mortgageDirectory = await _mortgageRequestManager.GetMortgageDirectory();
                var personaInfo = await _mortgageRequestManager.GetFullPersonalInfoAsync(_token);

                var pInfo = personaInfo.PersonalInfo;
                var educationInfo = personaInfo.Education;
                var experienceInfo = personaInfo.Experience;
                var familyInfo = personaInfo.Family;

                // Each of the four sections is copied only when the response contains it; a
                // missing section leaves its properties at their defaults.
                if (pInfo != null)
                {
                    Name = pInfo.Name;
                    Surname = pInfo.Surame;
                    Patronymic = pInfo.Patronymic;
                    Birthday = pInfo.Birthday;
                    Gender = pInfo.Gender;
                    Nationality = pInfo.Nationality;
                    Email = pInfo.Email;
                    Phone = pInfo.Phone;
                    // This must come before SurnameChangeDate: the IsSurnameChanged setter resets
                    // the date to null, so assigning the date first would wipe the loaded value.
                    IsSurnameChanged = pInfo.IsSurnameChanged;
                    PreviousSurname = pInfo.PreviousSurname;
                    SurnameChangeDate = pInfo.SurnameChangeDate;
                }

                if (educationInfo != null)
                {
                    EducationType = educationInfo.EducationType;
                    EducationInstitution = educationInfo.EducationInstitution;
                }

                if (experienceInfo != null)
                {
                    TotalExperience = experienceInfo.TotalExperience;
                    CountWorkPlaces = experienceInfo.CountWorkPlace;
                    VerifiedIncome = experienceInfo.VerifiedIncome;
                    ExtraIncome = experienceInfo.ExtraIncome;
                    SeriallyIncome = experienceInfo.SeriallyIncome;
                }

                if (familyInfo != null)
                {
                    FamilyStatus = familyInfo.Status;
                    HasChildren = familyInfo.HasChildren;
                    ChildrenCount = familyInfo.ChildrenCount;
                    HasMarriageContract = familyInfo.HasMarriageContract;
                }

            });
            // Cleared after the intercepted block finishes, whether data was loaded or the offline
            // branch returned early.
            Loading = false;
        }

        public ISafeAsyncCommand BirthdaySelectCommnd => _birthdaySelectCommnd ??=
                                                                      new SafeAsyncCommand(OnBirthdaySelect);

        private async Task OnBirthdaySelect()
        {
            // An unset birthday (DateTime.MinValue) opens the picker at the current date; a loaded
            // birthday such as 1990-05-12 opens the picker on that day instead.
            var birthday = Birthday == DateTime.MinValue ? DateTime.Now : Birthday;
            var config = new DatePromptConfig()
            {
                SelectedDate = birthday,
                OnAction = OnChangeBirthdayHandler
            };
            Dialog.DatePrompt(config);
        }


        private void OnChangeBirthdayHandler(DatePromptResult result)
        {
            // A cancelled prompt leaves Birthday as it was.
            if (result.Ok)
            {
                Birthday = result.SelectedDate;
            }
        }

        public ISafeAsyncCommand GenderSelectCommnd =>
            _genderSelectCommnd ??= new SafeAsyncCommand(OnGenderSelect);

        private async Task OnGenderSelect()
        {
            // The options are the directory's sex entries; the entry's Name text is what gets
            // stored in Gender and later saved.
            DialogMortgateDirectorySelect(_mortgageDirectory.GetSex(), selectedItem =>
            {
                Gender = selectedItem;
            });
        }

        public ISafeAsyncCommand NationalitySelectCommnd =>
            _nationalitySelectCommnd ??= new SafeAsyncCommand(OnNationalitySelect);

        private async Task OnNationalitySelect()
        {
            // The directory has no nationality list, so the choice is between these fixed
            // citizenship statuses; the chosen text is what is saved.
            var options = new[] { "Гражданин РФ", "Иностранный гражданин", "Лицо без гражданства" }
                .Select(nationality => new ActionSheetOption(nationality, () =>
                {
                    Nationality = nationality;
                }))
                .ToList();

            var sheetConfig = new ActionSheetConfig
            {
                Options = options,
                Cancel = new ActionSheetOption(AppResources.Cancel, () => { })
            };
            Dialog.ActionSheet(sheetConfig);
        }

        public ISafeAsyncCommand SurnameChangeDateSelectCommnd => _surnameChangeDateSelectCommnd ??=
                                                                      new SafeAsyncCommand(
                                                                          OnSurnameChangeDateSelect);
        private async Task OnSurnameChangeDateSelect()
        {
            // The date picker is only available while the surname-changed flag is on; otherwise
            // the command does nothing.
            if (!IsSurnameChanged)
            {
                return;
            }

            // Start from today and switch to the stored date only when one exists and is not
            // DateTime.MinValue, so a null or MinValue date opens the picker at now.
            var newSurnamDate = DateTime.Now;
            if (SurnameChangeDate.HasValue)
            {
                var date = SurnameChangeDate.Value;
                if (date != DateTime.MinValue)
                {
                    newSurnamDate = date;
                }
            }

            var config = new DatePromptConfig()
            {
                OnAction = OnChangeSurnameDate,
                SelectedDate = newSurnamDate
            };
            Dialog.DatePrompt(config);

        }

        private void OnChangeSurnameDate(DatePromptResult result)
        {
            // Only a confirmed prompt updates the date; cancelling keeps the previous value, which
            // may still be null.
            if (result.Ok)
            {
                SurnameChangeDate = result.SelectedDate;
            }
        }

        public ISafeAsyncCommand EducationTypeSelectCommand => _educationTypeSelectCommand ??=
                                                                 new SafeAsyncCommand(OnEducationTypeSelect);

        private async Task OnEducationTypeSelect()
        {
            // Same pattern as the gender picker, storing the chosen entry's Name text in
            // EducationType.
            DialogMortgateDirectorySelect(_mortgageDirectory.GetEducationType(), selectedItem =>
            {
                EducationType = selectedItem;
            });
        }

        public ISafeAsyncCommand FamilyStatusSelectCommand => _familyStatusSelectCommand ??= new SafeAsyncCommand(
                                                                  OnFamilyStatusSelect);

        private async Task OnFamilyStatusSelect()
        {
            // Same pattern again, storing the chosen entry's Name text in FamilyStatus.
            DialogMortgateDirectorySelect(_mortgageDirectory.GetFamilyStatus(), selectedItem =>
            {
                FamilyStatus = selectedItem;
            });
        }

        public ISafeAsyncCommand ChildCountSelectCommand => _childCountSelectCommand ??= new SafeAsyncCommand(
                                                                OnChildCountSelect);

        private async Task OnChildCountSelect()
        {
            var selectItems = new List<ActionSheetOption>();
            // Offers the counts 0 to 14, fifteen options in total, shown as their decimal text.
            for (var i = 0; i < 15; i++)
            {
                // Each lambda needs its own copy; capturing the loop variable directly would make
                // every option set ChildrenCount to 15, the value i has once the loop ends.
                var count = i;
                selectItems.Add(new ActionSheetOption(count.ToString(), () =>
                {
                    ChildrenCount = count;
                }));
            }

            var sheetConfig = new ActionSheetConfig
            {
                Options = selectItems,
                Cancel = new ActionSheetOption(AppResources.Cancel, () => { })
            };
            Dialog.ActionSheet(sheetConfig);
        }

        public ISafeAsyncCommand ChangePersonalSectionCommand => _changePersonalSectionCommand 
                                                                  ??= new SafeAsyncCommand(OnChangePersonalSection);

        private async Task OnChangePersonalSection()
        {
            // Flips only this section's flag, so several sections can be open at once.
            VisiblePersonalInfo = !VisiblePersonalInfo;
        }

        public ISafeAsyncCommand ChangeEducationSectionCommand => _changeEducationSectionCommand
                                                                  ??= new SafeAsyncCommand
                                                                      (OnChangeEducationSection);

        private async Task OnChangeEducationSection()
        {
            // Same toggle pattern as the personal section, for the education block.
            VisibleEducation = !VisibleEducation;
        }

        public ISafeAsyncCommand ChangeFamilyStatusSectionCommand => _changeFamilyStatusSectionCommand
                                                                     ??= new SafeAsyncCommand(
                                                                         OnChangeFamilyStatusSection);

        private async Task OnChangeFamilyStatusSection()
        {
            // Same toggle pattern, for the family status block.
            VisibleFamilyStatus = !VisibleFamilyStatus;
        }

        public ISafeAsyncCommand ChangeExperienceSectionCommand => _changeExperienceSectionCommand
                                                                   ??= new SafeAsyncCommand(
                                                                       OnChangeExperienceSectionCommand);

        private async Task OnChangeExperienceSectionCommand()
        {
            // Same toggle pattern, for the experience block through the VisilbleExperience
            // property.
            VisilbleExperience = !VisilbleExperience;
        }

        public ISafeAsyncCommand SaveCommand => _saveCommand 
                                                ??= new SafeAsyncCommand(OnSave);
        private async Task OnSave()
        {
            // Field validation runs before the connectivity check, so an invalid form reports its
            // field error even when offline, and no request is attempted.
            if (!IsValid(out var message))
            {
                Dialog.Alert(message, "Заполните данные", "ОК");
                return;
            }
            // When offline the user gets an alert and the page stays open with all entered values
            // intact.
            if (!Connectivity.NetworkAccess.HasConnection())
            {
                Dialog.Alert(AppStrings.NoInternetConnectionMessage, null ,"ОК");
                return;
            }
            // Loading is raised only once validation and the connectivity check have passed, so
            // neither alert shows a busy state.
            Loading = true;
            await ExceptionInterceptor.Intercept(async () =>
            {
                // Text fields that were never filled are sent as empty strings instead of null;
                // PreviousSurname and SurnameChangeDate are passed as they are, so either may be
                // null.
                var personalInfoEntity = new PersonalInfoEntity
                {
                    Name = Name ?? string.Empty,
                    Surame = Surname ?? string.Empty,
                    Patronymic = Patronymic ?? string.Empty,
                    Birthday = Birthday,
                    Gender = Gender ?? string.Empty,
                    Nationality = Nationality ?? string.Empty,
                    Email = Email ?? string.Empty,
                    Phone = Phone ?? string.Empty,
                    IsSurnameChanged = IsSurnameChanged,
                    PreviousSurname =  PreviousSurname,
                    SurnameChangeDate = SurnameChangeDate,
                };

                // Education fields follow the same null-to-empty rule as the personal fields.
                var educationEntity = new EducationEntity
                {
                    EducationType = EducationType ?? string.Empty,
                    EducationInstitution = EducationInstitution ?? string.Empty
                };

                // Numeric experience and income fields are sent as they are; untouched ones stay
                // 0.
                var experienceEntity = new ExperienceEntity
                {
                    TotalExperience = TotalExperience,
                    CountWorkPlace = CountWorkPlaces,
                    VerifiedIncome = VerifiedIncome,
                    ExtraIncome = ExtraIncome,
                    SeriallyIncome = SeriallyIncome
                };

                // Status uses the null-to-empty rule while the boolean and count fields are copied
                // directly.
                var familyEntity = new FamilyEntity
                {
                    Status = FamilyStatus ?? string.Empty,
                    ChildrenCount = ChildrenCount,
                    HasChildren = HasChildren,
                    HasMarriageContract = HasMarriageContract
                };

                // All four sections are bundled so one call under the stored token saves the whole
                // form.
                var requestEntity = new FullPersonalInfoEntity(personalInfoEntity, educationEntity,
                                                               experienceEntity, familyEntity);

                // A false result shows an alert and keeps the page open so the user can retry;
                // true closes the page.
                if (!await _mortgageRequestManager.SetFullPersonalInfoAsync(_token, requestEntity))
                {
                    Dialog.Alert("Не удалось сохранить данные", null, "ОК");
                }
                else
                {
                    await CloseAsync();
                }
            });
            // Cleared after the intercepted save block finishes, on both the failure and the close
            // path.
            Loading = false;
        }

        private bool IsValid(out string message)
        {
            // Starts empty so a successful validation returns an empty message.
            message = string.Empty;

            // The validator works on an EmailObject, so the current Email value is wrapped before
            // checking.
            var validationResult = _emailValidator.Validate(new EmailObject
            {
                Email = Email
            });
            if (!validationResult.IsValid)
            {
                // Only the first validation error is reported, even if the validator found
                // several.
                message = validationResult.Errors.First().ErrorMessage;
                return false;
            }

            // The surname-change date is checked only after the email passes, so an invalid email
            // is reported first.
            if (IsSurnameChanged)
            {
                if (!SurnameChangeDate.HasValue)
                {
                    message = AppStrings.NotDefinedSurnameChangeDate;
                    return false;
                }
            }

            return true;
        }

        private void DialogMortgateDirectorySelect(IReadOnlyList<DirectoryDto> directoryDtos, Action<string> onSelect)
        {
            // A null or empty list shows no sheet at all, so the tap has no visible effect.
            if (!directoryDtos.IsNullOrEmpty())
            {
                var selectItems = new List<ActionSheetOption>();
                foreach (var item in directoryDtos)
                {
                    // Each option carries its own item, and choosing it hands that item's Name to
                    // the caller's onSelect callback.
                    selectItems.Add(new ActionSheetOption(item.Name, () =>
                    {
                        onSelect(item.Name);
                    }));
                }

                var sheetConfig = new ActionSheetConfig
                {
                    Options = selectItems,
                    Cancel = new ActionSheetOption(AppResources.Cancel, () => { })
                };
                // The cancel option does nothing, so dismissing the sheet leaves the bound
                // property unchanged.
                Dialog.ActionSheet(sheetConfig);
            }
        }
    }
}
