/*
 * Loads and shows the applicant, phone and flat of one mortgage request identified by a token.
 * Prepare stores the token, and Initialize checks the network and runs LoadData under the
 * exception interceptor. LoadData chains three lookups: the registration info by token, then the
 * client by the info's ClientId for the phone, then the complex details by the info's FlatId for
 * the flat line. The flat line uses the same localized format key as FlatItem.Title.
 */
using System.Threading.Tasks;
using DorraVex.Core.Data.Entity.MortgageRequest;
using DorraVex.Core.Data.Managers.MortgageRequest;
using DorraVex.Core.Data.Managers.SearchObjects;
using MvvmCross;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Locale;
using DorraVex.Core.ViewModels.NavigationArgs.Mortgage;
using Xamarin.Essentials;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.Cabinet.MortgageRequest.Filling;
using DorraVex.Core.Data.Managers.Cabinet;
using DorraVex.Core.Interceptors;

namespace DorraVex.Core.ViewModels.Cabinet.MortgageRequest
{
    public class MortgageRequestInfoViewModel : BasePageModel<MortgageRequestNavigationArgs>
    {
        private ILocalizationService _localizationService;

        private readonly ISearchObjectsManager _searchObjectsManager;

        private readonly IMortgageRequestManager _mortgageRequestManager;

        private readonly ICabinetManager _cabinetManager;

        private string _token;

        public MortgageRequestInfoViewModel(ISearchObjectsManager searchObjectsManager,
                                            IMortgageRequestManager mortgageRequestManager,
                                            ICabinetManager cabinetManager)
        {
            _searchObjectsManager = searchObjectsManager;
            _mortgageRequestManager = mortgageRequestManager;
            _cabinetManager = cabinetManager;

            // The localization service is taken from the IoC container here rather than through
            // the constructor parameters.
            _localizationService = Mvx.IoCProvider.Resolve<ILocalizationService>();
        }

        public override string Title => AppStrings.ApartmentString;

        private string _fullName;

        public string FullName
        {
            get => _fullName;
            set => SetProperty(ref _fullName, value);
        }

        private string _phone;

        public string Phone
        {
            get => _phone;
            set => SetProperty(ref _phone, value);
        }

        private string _flat;

        public string Flat
        {
            get => _flat;
            set => SetProperty(ref _flat, value);
        }

        public override async Task Initialize()
        {
            if (Connectivity.NetworkAccess.HasConnection())
            {
                // Without a connection the fields stay empty and Loading is never set.
                // A failed load is reported and leaves the fields empty.
                await ExceptionInterceptor.Intercept(LoadData);
            }
            else
            {
                await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                return;
            }
        }

        public async Task LoadData()
        {
            Loading = true;

            try
            {
                // A failure here propagates to the caller, with Loading cleared.
                var result = await _mortgageRequestManager.GetMortgageRegInfo(_token);

                // A null registration info leaves all three fields as they were.
                if (result != null)
                {
                    var clientEntity = await _cabinetManager.GetClientAsync(result.ClientId);
                    // A missing client leaves Phone null, while FullName is still filled from the
                    // registration info.
                    Phone = clientEntity?.Phone;
                    FullName = result.FullName;

                    var compinfo = await _searchObjectsManager.GetComplexInfoAsync(result.FlatId);

                    // The format is fetched by resource name through the localization service, so
                    // it follows the active locale.
                    var localizableString = _localizationService.GetLocalizableString("AppStrings", "FlatViewedItemFormat");

                    // Fills the format with title, entrance, floor and the flat's number in the
                    // fourth slot, where FlatItem puts the room count.
                    Flat = string.Format(localizableString, compinfo.ObjectTitle, compinfo.Entrance, compinfo.Floor, compinfo.Number);
                }
            }
            finally
            {
                Loading = false;
            }
        }

        public override void Prepare(MortgageRequestNavigationArgs parameter)
        {
            // Stored for LoadData, which sends it to the registration info lookup.
            _token = parameter.Token;
        }
    }

}
