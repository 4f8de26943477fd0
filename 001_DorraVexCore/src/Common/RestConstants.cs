/*
 * Central table of the compile-time strings used by the REST layer. It holds a base server
 * address, HTTP header names and values, and the resource names for each remote operation, grouped
 * by feature area. Every member is const, so the C# compiler copies each value into every assembly
 * that references it. After a value changes, each consuming project must be rebuilt or it keeps
 * the old string. Constant names and their values often differ, so search by value when tracing a
 * request.
 */
namespace DorraVex.Core.Common
{
    public static class RestConstants
    {
        /// <summary>
        /// The value ends with a slash. With System.Uri this matters: a relative name such as
        /// search resolves under the full base path only when the base ends in '/'. Without the
        /// slash, the last path segment is replaced.
        /// </summary>
        public const string StageServerUrl = "https://api01.realty-service.example/";

        /// <summary>
        /// This holds the header name, while ContentTypeHeader below holds a header value. Despite
        /// its name, it is the value that goes with this key.
        /// </summary>
        public const string ContentTypeKeyHeader = "Content-Type";
        /// <summary>
        /// This media type is text/json with an explicit UTF-8 charset. It is a different string
        /// from ContentTypeJson, so the two are not interchangeable when code compares content
        /// types.
        /// </summary>
        public const string ContentTypeHeader = "text/json; charset=utf-8";
        public const string ContentTypeJson = "application/json";
        /// <summary>
        /// The constants ending in Header from here down are header names, not values. Renaming a
        /// value here changes the header that every referencing assembly sends once it is rebuilt.
        /// </summary>
        public const string DeviceIdHeader = "X-Device-Id";
        public const string ApplicationIdHeader = "X-APPLICATION-ID";
        public const string ApplicationHashId = "YOUR_APPLICATION_HASH_ID";
        public const string ApplicationTokenHeader = "X-TOKEN";
        public const string MapServicesKeyForiOS = "YOUR_MAP_SERVICES_API_KEY";
        public const string ApplicationNameHeader = "X-APPLICATION-NAME";
        public const string ApplicationName = "AGENTPN";
        public const string ApplicationTypeHeader = "X-APPLICATION-TYPE";
        public const string ApplicationUserAgentHeader = "User-Agent";
        /// <summary>
        /// This header name sits next to GetJWTMethod, which is a resource name and not a header.
        /// </summary>
        public const string JWTHeader = "X-Application-J";
        public const string GetJWTMethod = "receiveJ";

        //Authorization
        public const string GetCodeByPhoneNumberResource = "loginPhone";
        /// <summary>
        /// The phone and email flows each have two resources: one that sends a code (loginPhone,
        /// loginEmail) and one that confirms it (confirmPhone, confirmEmail).
        /// </summary>
        public const string ConfirmPhoneResource = "confirmPhone";
        public const string GetCodeByLoginEmailResource = "loginEmail";
        public const string ConfirmEmailResource = "confirmEmail";
        public const string LogoutResource = "logout";
        public const string GetPartnerText = "getPartnerText";

        #region General

        // SearchResult
        public const string GetCityListResource = "getCityList";
        /// <summary>
        /// Several values in this group reappear under other names further down: getOfferList,
        /// getBankList and getBankProgramList. Changing only one constant of such a pair splits
        /// callers between two resources.
        /// </summary>
        public const string GetAreaListResource = "getAreaList";
        public const string GetObjectListResource = "getObjectList";
        public const string GetMetroListResource = "getMetroList";
        public const string GetOfferListResource = "getOfferList";
        public const string GetBankListResource = "getBankList";
        public const string GetBankProgramListResource = "getBankProgramList";
        public const string GetEducationalListResource = "getEducationalList";
        
        /// <summary>
        /// The value says flats, not statuses, so a search for the constant name will not find the
        /// remote resource.
        /// </summary>
        public const string GetStatusesList = "getStatusFlatsList";
        
        public const string GetObjectDocuments = "getObjectDocuments";
        /// <summary>
        /// The value, getFilterSubwayDistance, does not follow the constant name.
        /// </summary>
        public const string GetMetroDistances = "getFilterSubwayDistance";
        /// <summary>
        /// The Native and non-native document resources are separate values. The commercial native
        /// variant has its own resource as well.
        /// </summary>
        public const string GetObjectDocumentsNative = "getObjectDocumentsNative";
        public const string GetCommercialObjectDocumentsNative = "getCommercialObjectDocumentsNative";
        // Management
        public const string GetUserInfoResource = "getUserInfo";
        /// <summary>
        /// In the management group, several values differ from their names. GetCarSimpleResource
        /// sends getCarPlace, and GetBuildingFloorsImage sends getBuildingFloorsImageNew.
        /// </summary>
        public const string GetDeveloperResource = "getDeveloper";
        public const string GetFlatResource = "getFlat";
        public const string GetBankResource = "getBank";
        /// <summary>
        /// This has the same value, getBankProgram, as GetBankProgram further down.
        /// </summary>
        public const string GetBankProgramResource = "getBankProgram";
        public const string GetEducationalResource = "getEducational";
        public const string GetEducationalListUserResource = "getEducationalListUser";
        public const string GetEducationalListOfTypeResource = "getEducationalListOfType";
        public const string GetFlatSimpleResource = "getFlatSimple";
        public const string GetCarSimpleResource = "getCarPlace";
        public const string GetStorage = "getStorage";
        public const string GetCommercialFlatSimpleResource = "getCommercialFlatSimple";
        public const string GetBuildingFloorsImage = "getBuildingFloorsImageNew";
        public const string GetPresentationSections = "getPresentationSections";
        public const string GetPresentationTitle = "getPresentationTitle";
        public const string PresentationGenerate = "presentationGenerate";
        public const string GetBuildingPresentation = "getBuildingPresentation";
        /// <summary>
        /// The value begins with get even though the constant name says Generate.
        /// </summary>
        public const string CommercialPresentationGenerate = "getCommercialPresentations";
        public const string GetFlatLayoutJPG = "getFlatLayoutJPG";
        public const string Reservation = "reservation";
        public const string SendReservation = "sendReservation";
        // Lists
        public const string SearchBankProgramResource = "getSearchBankProgram";
        public const string SearchResource = "search";
        public const string SearchCommercial = "searchCommercial";

        /// <summary>
        /// Both object constants point to their Simple resources, getObjectSimple and
        /// getObjectCommercialSimple.
        /// </summary>
        public const string GetObject = "getObjectSimple";
        public const string GetCommercialObject = "getObjectCommercialSimple";

        // Map
        public const string GetBuildingsMapImagesByObject = "getBuildingsMapImagesByObject";

        public const string GetObjectConstruction = "getObjectConstruction";
        public const string GetObjectFinish = "getObjectFinish";
        public const string GetBuildingFinish = "getBuildingFinish";
        public const string GetFinishAdditionalOrder = "getFinishAdditionalOrder";
        /// <summary>
        /// The value is the short form getBuildingTDesc.
        /// </summary>
        public const string GetTechDescription = "getBuildingTDesc";
        public const string GetCardTerms = "getCardTerms";

        public const string GetAutocompletion = "getAutocompletion";
        public const string GetDirectory = "getDirectory";
        public const string GetDirectoryList = "getDirectoryList";
        public const string GetObjectWebcams = "getObjectWebcam";

        public const string GetCommissionObject = "getCommissionObject";
        public const string GetCommissionFlat = "getCommissionFlat";
        public const string GetCommissionKV = "getCommissionKV";

        /// <summary>
        /// The value carries a 2 suffix. MortgageBanksPrograms and MortgageBankPrograms differ by
        /// one letter and are two distinct resources.
        /// </summary>
        public const string GetMortgageTerms = "getMortgageTerms2";
        public const string MortgageBanksPrograms = "mortgageBanksPrograms";
        public const string MortgageBankPrograms = "mortgageBankPrograms";

        /// <summary>
        /// Favorites use three separate resources to check, remove and add. No single toggle
        /// resource exists, unlike compare below.
        /// </summary>
        public const string CheckFavorite = "checkFavorite";
        public const string RemoveFavorite = "removeFavorite";
        public const string AddFavorite = "addFavorite";

        // Viewed
        public const string AddFlatToRecents = "addFlatView";
        /// <summary>
        /// Adding to recents sends addFlatView. The other two viewed resources read the list and
        /// clear it.
        /// </summary>
        public const string GetViewedFlats = "getViewedFlats";
        public const string ClearFlatsView = "clearFlatsView";

        // Compare
        public const string GetAgentCompareList = "getCompared";
        /// <summary>
        /// Compare uses a single toggle resource to switch membership, plus check, list and a PDF
        /// generation resource.
        /// </summary>
        public const string GenerateCompareList = "pdfCompared";
        public const string ToggleCompare = "toggleCompared";
        public const string CheckCompare = "checkCompared";

        // Interaction

        public const string GetInteractionList = "getInteractionList";
        public const string GetInteraction = "getInteraction";
        public const string GetFaqList = "getFaqList";
        public const string GetFaq = "getFaq";
        public const string AskQuestion = "askQuestion";
        public const string SendIdea = "sendIdea";
        public const string GetShowrooms = "getShowrooms";

        public const string GetSocialMediaAdvertisingRules = "getSocialMediaAdvertisingRules";

        public const string GetListVideoCategories = "getListVideoCategories";
        public const string GetVideosByCategory = "getVideoByCategory";

        /// <summary>
        /// The onboarding values use slide naming: getListSlidesCategories, getSlidesByCategory and
        /// viewedSlide.
        /// </summary>
        public const string GetOnBoardingCategories = "getListSlidesCategories";
        public const string GetOnBoardingByCategory = "getSlidesByCategory";
        public const string ReportSlideShowed = "viewedSlide";

        public const string SendEmail = "sendEmail";
        
        public const string GetMemosList = "getMemosList";

        public const string GetBlackListAgent = "getBlackListAgent";

        // Developer
        public const string GetDeveloperList = "getDeveloperList";
        public const string GetDeveloperListByObject = "getDeveloperListByObject";
        /// <summary>
        /// This duplicates GetOfferListResource. Both send getOfferList.
        /// </summary>
        public const string GetOfferList = "getOfferList";
        public const string GetSpecialOffersBanner = "getSpecialOffersBanner";
        public const string GetOffer = "getOffer";
        public const string GetBookingList = "getBookingList";
        public const string GetTradeInformationList = "getTradeInformationList";
        public const string GetBooking = "getBooking";
        public const string GetTradeInformation = "getTradeInformation";
        public const string GetBookingConditions = "getBookingConditions";
        public const string GetBookingRegulations = "getBookingRegulations";

        public const string GetConditionsTransactions = "getConditionsTransactions";

        public const string GetBuildingList = "getBuildingList";

        /// <summary>
        /// These duplicate GetBankListResource, GetBankProgramListResource and
        /// GetBankProgramResource, so the same three values exist twice.
        /// </summary>
        public const string GetBankList = "getBankList";
        public const string GetBankProgramList = "getBankProgramList";
        public const string GetBankProgram = "getBankProgram";
        /// <summary>
        /// The value is newMortgageCalculator, not the constant name.
        /// </summary>
        public const string MortgageCalculator = "newMortgageCalculator";
        #endregion

        public const string GetContacts = "getContacts";
        public const string GetContact = "getContact";


        #region Cabinet

        /// <summary>
        /// GetClientList and GetClientsList differ by one letter and send different resources,
        /// getClientList and getClientsList.
        /// </summary>
        public const string GetClientList = "getClientList";
        public const string GetClientsList = "getClientsList";
        public const string GetArchiveClient = "getArchiveClient";
        public const string GetClient = "getClient";
        public const string UpdateClient = "updateClient";
        public const string AddClient = "addClient";
        public const string DeleteClient = "deleteClient";
        public const string DeleteReservation = "deleteReservation";
        public const string GetTransactionHistory = "getTransactionHistory";
        public const string GetTariffCard = "getTariffCard";
        public const string GetBookingHistory = "getBookingHistory";
        public const string GetAgentBasket = "getAgentBasket";
        public const string BookingApplication = "bookingApplication";
        public const string SearchApplications = "searchApplications";
        public const string GetApplicationsPeriod = "getApplicationsPeriod";
        public const string GetOptionsList = "getOptionsList";
        public const string GetApplication = "getApplication";
        public const string GetManager = "getManager";
        /// <summary>
        /// The values here differ from their names. GetCommissionList sends getCommissionNew,
        /// GetSingleFormPn sends getMortgageBlank, and GetBanksTerms sends getBankTermsBlank.
        /// </summary>
        public const string GetCommissionList = "getCommissionNew";
        public const string GetSingleFormPn = "getMortgageBlank";
        public const string GetBanksTerms = "getBankTermsBlank";
        

        // Mortgage request
        public const string GetMortgageRequests = "mortgageGetReqs";
        /// <summary>
        /// In the mortgage group, value prefixes do not show direction. SetExperience sends
        /// experience, SetFamily sends family, AddCoBorrower sends mortgageGetAnk, and AddDocument
        /// sends mortgageGetDoc.
        /// </summary>
        public const string GetMortgageBankRequests = "mortgageGetBankReqs";
        public const string MortgageStatus = "mortgageStatus";
        public const string RegistrationMortgageRequest = "mortgageReg";
        public const string GetMortgageRegInfo = "getMortgageReg";
        public const string GetCreditInfo = "getCreditInfo";
        public const string SetCredit = "setCredit";
        public const string GetMortgageDirectory = "getMortgageDirectory";
        /// <summary>
        /// The getter value carries a Mortgage prefix that the setter value setPersonalData lacks.
        /// </summary>
        public const string GetPersonalData = "getMortgagePersonalData";
        public const string SetPersonalData = "setPersonalData";
        public const string AddEducation = "addEducation";
        public const string GetEducation = "getEducation";
        public const string GetExperience = "getExperience";
        public const string SetExperience = "experience";
        public const string GetFamily = "getFamily";
        public const string SetFamily = "family";
        public const string GetWorkPlaces = "getPlaceWork";
        public const string SetWorkPlace = "addPlaceWork";
        public const string DeleteWorkPlace = "deletePlaceWork";
        public const string GetPassport = "getMortgagePassport";
        /// <summary>
        /// The passport setter value starts with mortgage, unlike most setters in this group.
        /// </summary>
        public const string SetPassport = "mortgageSetPassport";
        public const string SaveData = "saveData";
        public const string GetTransport = "getTransport";
        public const string SetTransport = "addTransport";
        public const string DeleteTransport = "deleteTransport";
        public const string GetEstate = "getEstate";
        public const string SetEstate = "addEstate";
        public const string DeleteEstate = "deleteEstate";
        public const string GetFillStatus = "fillStatusMortgage";
        public const string AddCoBorrower = "mortgageGetAnk";
        public const string GetCoBorrowers = "getMortgageAnk";
        public const string GetDocuments = "getMortgageDoc";
        public const string AddDocument = "mortgageGetDoc";
        public const string DeleteDocument = "deleteMortgageDoc";


        public const string GetMikBooking = "getMikBooking";
        public const string SendReservationRequest = "sendReservationRequest";
        public const string GetReservationRequests = "getReservationRequests";
        public const string ConfirmPush = "confirmPush";
        public const string GetSortParams = "getSortParams";
        /// <summary>
        /// The constant name is used as it stands. Its value is getApplicationsSort.
        /// </summary>
        public const string GetSortApplicaions = "getApplicationsSort";
        /// <summary>
        /// The update-related resources are grouped at the end of the cabinet region.
        /// </summary>
        public const string CheckUpdates = "checkUpdates";
        public const string GetUpdatesInfo = "getUpdatesInfo";
        public const string GetIconID = "getIconID";
        public const string GetNewAppInfo = "getNewAppInfo";
        #endregion
    }
}
