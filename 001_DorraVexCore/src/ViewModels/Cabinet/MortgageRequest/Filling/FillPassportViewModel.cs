/*
 * Loads, edits and saves the passport data of a mortgage request identified by the token from
 * Prepare. Initialize fetches any saved data and copies it into the bound properties, and the
 * issue date is picked through a date prompt dialog. Saving validates a subset of fields, checks
 * connectivity, builds a PassportEntity from the current properties, sends it to the manager and
 * then closes the screen.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MvvmCross.Commands;
using DorraVex.Core.Commands;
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
    public class FillPassportViewModel : BasePageModel<MortgageRequestNavigationArgs>
    {
        #region Properties

        public override string Title => AppStrings.PassportsDataString;

        public string SeriaDoc
        {
            get => _seriaDoc;
            set => SetProperty(ref _seriaDoc, value);
        }

        public string NumDoc
        {
            get => _numDoc;
            set => SetProperty(ref _numDoc, value);
        }

        public string IssuedBy
        {
            get => _issuedBy;
            set => SetProperty(ref _issuedBy, value);
        }


        public DateTime? DateOfIssue
        {
            get => _dateOfIssue;
            set => SetProperty(ref _dateOfIssue, value);
        }


        public string KodPodrazd
        {
            get => _kodPodrazd;
            set => SetProperty(ref _kodPodrazd, value);
        }


        public string AddressReg
        {
            get => _addressReg;
            set => SetProperty(ref _addressReg, value);
        }


        public string ActualAddress
        {
            get => _actualAddress;
            set => SetProperty(ref _actualAddress, value);
        }

        public string INN
        {
            get => _inn;
            set => SetProperty(ref _inn, value);
        }

        public string Snils
        {
            get => _snils;
            set => SetProperty(ref _snils, value);
        }

        #endregion

        #region Fields

        private string _token;
        private readonly IMortgageRequestManager _mortgageRequestManager;
        private readonly PassportInformationValidator _passportInformationValidator;
        private string _seriaDoc;
        private string _numDoc;
        private string _issuedBy;
        private DateTime? _dateOfIssue;
        private string _kodPodrazd;
        private string _addressReg;
        private string _actualAddress;
        private string _inn;
        private string _snils;

        #endregion

        #region Commands 

        private ISafeAsyncCommand _saveCommand;

        private IMvxCommand _dateSelectCommand;

        #endregion


        public FillPassportViewModel(IMortgageRequestManager mortgageRequestManager)
        {
            _mortgageRequestManager = mortgageRequestManager;

            // Built once and reused on every save attempt.
            _passportInformationValidator = new PassportInformationValidator(
                true, true);
        }

        public override void Prepare(MortgageRequestNavigationArgs parameter)
        {
            // A null parameter leaves the token null.
            _token = parameter?.Token;
        }

        public override async Task Initialize()
        {
            Loading = true;

            await ExceptionInterceptor.Intercept(async()=> 
            {
                // The check runs inside the intercepted block, so Loading, set just before, is
                // still cleared after this early return.
                if (!Connectivity.NetworkAccess.HasConnection())
                {
                    await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                    return;
                }

                var passportData = await _mortgageRequestManager
                    .GetPassportDataAsync(_token);

                // When no data comes back, the fields keep their current values.
                if (passportData != null)
                {
                    SeriaDoc = passportData.SeriaDoc;
                    NumDoc = passportData.NumDoc;
                    IssuedBy = passportData.IssuedBy;
                    KodPodrazd = passportData.KodPodrazd;
                    AddressReg = passportData.AddressReg;
                    DateOfIssue = passportData.DateOfIssue;
                    ActualAddress = passportData.ActualAdress;
                    Snils = passportData.Snils;
                    INN = passportData.Inn;
                }
            });

            Loading = false;
        }

        #region Commands

        public ISafeAsyncCommand SaveCommand => _saveCommand ??
            (_saveCommand = new SafeAsyncCommand(OnSave));

        private async Task OnSave()
        {
            // Validation runs before the connectivity check, so a form error is reported even when
            // offline.
            if (!IsValid(out var error))
            {
                Dialog.Alert(error, null, "ОК");
                return;
            }

            if (!Connectivity.NetworkAccess.HasConnection())
            {
                Dialog.Alert(AppStrings.NoInternetConnectionMessage, null, "ОК");
                return;
            }

            // Loading is cleared after the intercepted block, whether it closed the screen or not.
            Loading = true;

            await ExceptionInterceptor.Intercept(async () =>
            {
                var resPassport = new PassportEntity()
                {
                    SeriaDoc = SeriaDoc,
                    NumDoc = NumDoc,
                    IssuedBy = IssuedBy,
                    KodPodrazd = KodPodrazd,
                    AddressReg = AddressReg,
                    DateOfIssue = DateOfIssue,
                    ActualAdress = ActualAddress,
                    Inn = INN,
                    Snils = Snils
                };

                await _mortgageRequestManager
                    .SetPassportDataAsync(_token, resPassport);

                // The screen closes only after SetPassportDataAsync completes; if that call
                // throws, the rest of the lambda, including the close, is skipped.
                await CloseAsync();
            });


            Loading = false;
        }

        private bool IsValid(out string message)
        {
            message = string.Empty;

            // Hyphens are stripped from the subdivision code and the SNILS before validation, so
            // "123-456" is checked as "123456". The other fields are checked as typed. The saved
            // entity is built from the raw properties, so it keeps any hyphens. Issue date,
            // issuing body and addresses are not part of this check.
            var p = new PassportInformation()
            {
                Code = KodPodrazd?.Replace("-",""),
                PasportNumber = NumDoc,
                SerialNumber = SeriaDoc,
                Inn = INN,
                Snils = Snils?.Replace("-", "")
            };

            var res = _passportInformationValidator.Validate(p);

            if (!res.IsValid)
            {
                // Only the first validation error is shown to the user.
                message = res.Errors.First().ErrorMessage;
                return false;
            }

            return res.IsValid;
        }

        public IMvxCommand DateSelectCommnd => _dateSelectCommand ??
            (_dateSelectCommand = new MvxCommand(OnDateSelect));

        private void OnDateSelect()
        {
            // The prompt opens on the current issue date, or on today when none is set. Only an OK
            // result updates DateOfIssue, so cancelling keeps the previous value.
            var res = new DatePromptConfig
            {
                SelectedDate = DateOfIssue != null ? DateOfIssue.Value : DateTime.Now,
                OnAction = d =>
                {
                    if (d.Ok)
                        DateOfIssue = d.SelectedDate;
                }
            };

            Dialog.DatePrompt(res);
        }

        #endregion
    }
}
