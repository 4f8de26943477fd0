/*
 * Drives the remote mortgage application: creating a request, checking its status, and reading and
 * writing each section of the applicant's questionnaire (personal data, passport, education, work,
 * family, property, co-borrowers, documents). Most calls are keyed by a token string. Three
 * protected helpers carry the shared pattern: GetDto and GetDtoList send {token} to an action and
 * unwrap the result, and SetDto stamps the token onto the DTO and reports success. Every call goes
 * through the inherited GetData, and a missing response, Data or Result becomes null or false
 * instead of an exception.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DorraVex.Core.Data.DTO;
using DorraVex.Core.Data.DTO.MortgageRequest;
using DorraVex.Core.Data.DTO.MortgageRequest.Fill;
using DorraVex.Core.Data.Services.Rest.Abstract;

namespace DorraVex.Core.Data.Services.Rest.MortgageRequest
{
    public class MortgageRequestService : BaseRestService, IMortgageRequestService
    {
        public MortgageRequestService() : base(30000)
        {
        }

        public async Task<MortgageStatusDto> CheckMortgageStatusAsync(int flatId, string clientPhone)
        {
            // Sends flatId and clientPhone under those names, so here the phone, not a token,
            // identifies the applicant.
            var dto = new
            {
                flatId,
                clientPhone
            };
            var response = await GetData<BaseResponseDto<MortgageStatusDto>>(dto, "mortgageStatus");
            return response?.Data?.Result;
        }

        public async Task<IEnumerable<MortgageRequestDto>> GetRequestsAsync()
        {
            var response = await GetData<BaseResponseDto<IEnumerable<MortgageRequestDto>>>(null, "mortgageGetReqs");
            return response?.Data?.Result;
        }

        public async Task<IEnumerable<MortgageBankRequestDto>> GetBankRequestsAsync(string token)
        {
            var dto = new
            {
                token
            };
            var response = await GetData<BaseResponseDto<IEnumerable<MortgageBankRequestDto>>>(dto, "mortgageGetBankReqs");
            return response?.Data?.Result;
        }

        public async Task<MortgageRegistrationResponseDto> RegistrationMortgageRequest(MortgageRegistrationRequestDto requestDto)
        {
            var response = await GetData<BaseResponseDto<MortgageRegistrationResponseDto>>(requestDto, "mortgageReg");
            return response?.Data?.Result;
        }

        public Task<MortgageRegistrationRequestDto> GetMortgageRegInfo(string token) => GetDto<MortgageRegistrationRequestDto>("getMortgageReg", token);

        public Task<CreditDataDto> GetCreditData(string token) => GetDto<CreditDataDto>("getCreditInfo", token);

        public Task<bool> SetCreditData(string token, CreditDataDto dto) => SetDto("setCredit", token, dto);

        public async Task<Dictionary<string, IReadOnlyList<DirectoryDto>>> GetMortgageDirectory()
        {
            var response = await GetData<BaseResponseDto<Dictionary<string, IReadOnlyList<DirectoryDto>>>>(null, "getMortgageDirectory");
            return response?.Data?.Result;
        }

        /// <summary>
        /// Assigns token onto the caller's dto before sending, so the passed object is changed; the
        /// IFillDto constraint is what allows that assignment. Result is bool?, and comparing it
        /// with true turns null and false alike into false.
        /// </summary>
        protected async Task<bool> SetDto<T>(string url, string token, T dto) where T : IFillDto
        {
            dto.Token = token;
            var response = await GetData<BaseResponseDto<bool?>>(dto, url);
            return response?.Data?.Result == true;
        }

        protected async Task<T> GetDto<T>(string url, string token) where T: class
        {
            // The class constraint on T lets a missing Result come back as null; the body is only
            // {token}.
            var dto = new
            {
                token = token
            };
            var response = await GetData<BaseResponseDto<T>>(dto, url);
            return response?.Data?.Result;
        }

        /// <summary>
        /// Works like GetDto but unwraps a read-only list, so a missing list yields null rather
        /// than an empty list.
        /// </summary>
        protected async Task<IReadOnlyList<T>> GetDtoList<T>(string url, string token) where T: class
        {
            var dto = new
            {
                token = token
            };
            var response = await GetData<BaseResponseDto<IReadOnlyList<T>>>(dto, url);
            return response?.Data?.Result;
        }

        public Task<PersonalInfoDto> GetPersonalInfoAsync(string token) => GetDto<PersonalInfoDto>("getMortgagePersonalData", token);

        /// <summary>
        /// Read and write action names don't mirror each other (getMortgagePersonalData versus
        /// setPersonalData), so each pair names both actions explicitly.
        /// </summary>
        public Task<bool> SetPeronalInfoAsync(string token, PersonalInfoDto dto) => SetDto("setPersonalData", token, dto);

        public Task<EducationDto> GetEducationAsync(string token) => GetDto<EducationDto>("getEducation", token);

        public Task<bool> SetEducationAsync(string token, EducationDto dto) => SetDto("addEducation", token, dto);

        public Task<ExperienceDto> GetExperienceAsync(string token) => GetDto<ExperienceDto>("getExperience", token);

        public Task<bool> SetExperienceAsync(string token, ExperienceDto dto) => SetDto("experience", token, dto);

        public Task<FamilyDto> GetFamilyAsync(string token) => GetDto<FamilyDto>("getFamily", token);

        public Task<bool> SetFamilyAsync(string token, FamilyDto dto) => SetDto("family", token, dto);

        public Task<IReadOnlyList<WorkPlaceDto>> GetWorkPlaces(string token) => GetDtoList<WorkPlaceDto>("getPlaceWork", token);

        public Task<bool> SetWorkPlace(string token, WorkPlaceDto dto) => SetDto("addPlaceWork", token, dto);

        public async Task<bool> DeleteWorkPlace(string token, WorkPlaceDto dto) 
        {
            // Returns false without contacting the server when dto or its Id is null, because the
            // delete request is keyed by Id alone.
            if (dto?.Id == null)
            {
                return false;
            }

            var param = new
            {
                token = token,
                id = dto.Id
            };
            var result = await GetData<BaseResponseDto<bool?>>(param, "deletePlaceWork");
            return result?.Data?.Result == true;
        }

        public Task<PassportDto> GetPassportAsync(string token) => GetDto<PassportDto>("getMortgagePassport", token);

        public Task<bool> SetPassportAsync(string token, PassportDto dto) => SetDto("mortgageSetPassport", token, dto);

        public async Task<bool> SaveDataAsync(string token)
        {
            var dto = new
            {
                token
            };
            // Sends only the token to saveData; success again means Result == true.
            var response = await GetData<BaseResponseDto<bool?>>(dto, "saveData");
            return response?.Data?.Result == true;
        }

        /// <summary>
        /// transport swaps the whole action set: true reads getTransport, false reads getEstate.
        /// SetEstateAsync and DeleteEstateAsync follow the same switch, so a read, edit and delete
        /// of one item need the same flag.
        /// </summary>
        public Task<IReadOnlyList<EstateDto>> GetEstatesAsync(string token, bool transport) => GetDtoList<EstateDto>(transport ? "getTransport" : "getEstate", token);

        public Task<bool> SetEstateAsync(string token, EstateDto dto, bool transport) => SetDto(transport ? "addTransport" : "addEstate", token, dto);

        public async Task<bool> DeleteEstateAsync(string token, EstateDto dto, bool transport)
        {
            if (dto?.Id == null)
            {
                return false;
            }
            var param = new
            {
                token = token,
                id = dto.Id
            };
            var response = await GetData<BaseResponseDto<bool?>>(param, transport ? "deleteTransport" : "deleteEstate");
            return response?.Data?.Result == true;
        }

        public Task<FillStatusDto> GetFillStatusAsync(string token) => GetDto<FillStatusDto>("fillStatusMortgage", token);

        /// <summary>
        /// Adding a co-borrower goes through SetDto to the mortgageGetAnk action, while the list is
        /// read from getMortgageAnk.
        /// </summary>
        public Task<bool> AddCoBorrower(string token, CoBorrowerDto requestDto) => SetDto("mortgageGetAnk", token, requestDto);

        public Task<IReadOnlyList<CoBorrowerDto>> GetCoBorrowersAsync(string token) => GetDtoList<CoBorrowerDto>("getMortgageAnk", token);

        public Task<IReadOnlyList<MortgageDocumentDto>> GetDocumentsAsync(string token) => GetDtoList<MortgageDocumentDto>("getMortgageDoc", token);

        public async Task<BaseMortgageDocumentDto> AddDocument(string token, int typeId, string fileBase64)
        {
            // The content is sent already base64-encoded, and the wire names type and filebase64
            // differ from the parameter names; the result is the unwrapped BaseMortgageDocumentDto
            // or null.
            var param = new
            {
                token = token,
                type = typeId,
                filebase64 = fileBase64
            };
            var response = await GetData<BaseResponseDto<BaseMortgageDocumentDto>>(param, "mortgageGetDoc");
            return response?.Data?.Result;
        }

        public async Task<bool> DeleteDocument(string token, MortgageDocumentDto dto)
        {
            // The server identifies the document by documentId, taken from dto.Id.
            var param = new
            {
                token = token,
                documentId = dto.Id
            };
            var response = await GetData<BaseResponseDto<bool?>>(param, "deleteMortgageDoc");
            return response?.Data?.Result == true;
        }
    }
}
