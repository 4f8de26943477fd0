/*
 * Declares the asynchronous contract for mortgage requests: listing requests and bank requests,
 * checking a flat's mortgage status by flat id and client phone, registering a request, and then
 * reading and writing each section of the application form. Apart from the plain request list, the
 * status check, registration and the directory lookup, every call takes a token string as its
 * first argument. Section setters and deleters report their outcome as a bool, while getters
 * return a DTO or a read-only list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DorraVex.Core.Data.DTO.MortgageRequest;
using DorraVex.Core.Data.DTO.MortgageRequest.Fill;

namespace DorraVex.Core.Data.Services.Rest.MortgageRequest
{
    public interface IMortgageRequestService
    {
        Task<IEnumerable<MortgageRequestDto>> GetRequestsAsync();
        Task<IEnumerable<MortgageBankRequestDto>> GetBankRequestsAsync(string token);
        Task<MortgageStatusDto> CheckMortgageStatusAsync(int flatId, string clientPhone);
        Task<MortgageRegistrationResponseDto> RegistrationMortgageRequest(MortgageRegistrationRequestDto requestDto);
        Task<MortgageRegistrationRequestDto> GetMortgageRegInfo(string token);
        Task<bool> SetCreditData(string token, CreditDataDto dto);
        Task<CreditDataDto> GetCreditData(string token);
        /// <summary>
        /// Returns directory entries grouped under string keys, each key mapping to a read-only
        /// list of DirectoryDto.
        /// </summary>
        Task<Dictionary<string, IReadOnlyList<DirectoryDto>>> GetMortgageDirectory();
        Task<PersonalInfoDto> GetPersonalInfoAsync(string token);
        Task<bool> SetPeronalInfoAsync(string token, PersonalInfoDto dto);
        Task<EducationDto> GetEducationAsync(string token);
        Task<bool> SetEducationAsync(string token, EducationDto dto);
        Task<ExperienceDto> GetExperienceAsync(string token);
        Task<bool> SetExperienceAsync(string token, ExperienceDto dto);
        Task<FamilyDto> GetFamilyAsync(string token);
        Task<bool> SetFamilyAsync(string token, FamilyDto dto);
        Task<IReadOnlyList<WorkPlaceDto>> GetWorkPlaces(string token);
        Task<bool> SetWorkPlace(string token, WorkPlaceDto dto);
        Task<bool> DeleteWorkPlace(string token, WorkPlaceDto dto);
        Task<PassportDto> GetPassportAsync(string token);
        Task<bool> SetPassportAsync(string token, PassportDto dto);
        Task<bool> SaveDataAsync(string token);
        /// <summary>
        /// The set, delete and get estate calls all take the same transport flag, so one EstateDto
        /// shape serves both values of that flag.
        /// </summary>
        Task<bool> SetEstateAsync(string token, EstateDto dto, bool transport);
        Task<bool> DeleteEstateAsync(string token, EstateDto dto, bool transport);
        Task<IReadOnlyList<EstateDto>> GetEstatesAsync(string token, bool transport);
        Task<FillStatusDto> GetFillStatusAsync(string token);
        Task<bool> AddCoBorrower(string token, CoBorrowerDto requestDto);
        Task<IReadOnlyList<CoBorrowerDto>> GetCoBorrowersAsync(string token);
        Task<IReadOnlyList<MortgageDocumentDto>> GetDocumentsAsync(string token);
        /// <summary>
        /// Takes the file content as a Base64 string plus a numeric type id, and returns the base
        /// document DTO rather than the fuller MortgageDocumentDto used by the list and delete
        /// calls.
        /// </summary>
        Task<BaseMortgageDocumentDto> AddDocument(string token, int typeId, string fileBase64);
        Task<bool> DeleteDocument(string token, MortgageDocumentDto dto);
    }
}
