/*
 * Declares the asynchronous contract for mortgage requests: listing requests, checking a request's
 * status, registering one, and then reading and writing each section of the applicant's form
 * (credit, personal info, education, experience, family, work places, passport, estates,
 * co-borrowers and documents). Apart from GetRequestsAsync, CheckMortgageStatusAsync,
 * RegistrationMortgageRequestAsync, GetReturnTypes and GetMortgageDirectory, every method takes a
 * string token as its first argument. Every Set, Delete and Add method except AddDocumentAsync
 * reports its outcome as a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DorraVex.Core.Data.Entity.MortgageRequest;
using DorraVex.Core.Data.Entity.MortgageRequest.Fill;
using DorraVex.Core.Data.Entity.MortgageRequest.Question;

namespace DorraVex.Core.Data.Managers.MortgageRequest
{
    /// <summary>
    /// Form sections come in Get/Set pairs that share one entity type, so a caller can read a
    /// section, change the returned entity and pass it back with the same token.
    /// </summary>
    public interface IMortgageRequestManager
    {
        Task<IReadOnlyList<MortgageRequestEntity>> GetRequestsAsync();
        Task<IReadOnlyList<MortgageBankRequestEntity>> GetBankRequestsAsync(string token);
        /// <summary>
        /// Status is looked up by flat id and client phone rather than by token.
        /// </summary>
        Task<MortgageRequestStatusEntity> CheckMortgageStatusAsync(int flatId, string clientPhone);
        Task<MortgageRequestRegistrationEntity> RegistrationMortgageRequestAsync(string fullName, int clientId, int flatId);
        Task<MortgageRequestRegistrationInfoEntity> GetMortgageRegInfo(string token);
        Task<CreditEntity> GetCreditDataAsync(string token);
        Task<bool> SetCreditDataAsync(string token, CreditEntity creditData);
        Task<IReadOnlyList<QuestionEntity>> GetReturnTypes();
        Task<PersonalInfoEntity> GetPersonalInfoAsync(string token);
        Task<bool> SetPeronalInfoAsync(string token, PersonalInfoEntity entity);
        Task<EducationEntity> GetEducationAsync(string token);
        Task<bool> SetEducationAsync(string token, EducationEntity entity);
        Task<ExperienceEntity> GetExperienceAsync(string token);
        Task<bool> SetExperienceAsync(string token, ExperienceEntity entity);
        Task<FullPersonalInfoEntity> GetFullPersonalInfoAsync(string token);
        Task<bool> SetFullPersonalInfoAsync(string token, FullPersonalInfoEntity entity);
        Task<FamilyEntity> GetFamilyAsync(string token);
        Task<bool> SetFamilyAsync(string token, FamilyEntity entity);
        Task<MortgageDirectoryEntity> GetMortgageDirectory();
        Task<IReadOnlyList<WorkPlaceEntity>> GetWorkPlacesAsync(string token);
        /// <summary>
        /// Work places are written as a whole list but deleted one entity at a time.
        /// </summary>
        Task<bool> SetWorkPlacesAsync(string token, IReadOnlyList<WorkPlaceEntity> workPlaceEntities);
        Task<bool> DeleteWorkPlacesAsync(string token, WorkPlaceEntity entity);
        Task<PassportEntity> GetPassportDataAsync(string token);
        Task<bool> SetPassportDataAsync(string token, PassportEntity entity);
        /// <summary>
        /// GetEstates, SetEstates and DeleteEstate each take the transport flag, so code working on
        /// one set of estates passes the same value to all three.
        /// </summary>
        Task<IReadOnlyList<EstateEntity>> GetEstates(string token, bool transport);
        Task<bool> SetEstates(string token, IReadOnlyList<EstateEntity> entities, bool transport);
        Task<bool> DeleteEstate(string token, EstateEntity entity, bool transport);
        Task<FillStatusEntity> GetFillStatusAsync(string token);
        Task<bool> AddCoBorrower(string token, CoBorrowerEntity entity);
        Task<IReadOnlyList<CoBorrowerEntity>> GetCoBorrowers(string token);
        Task<CoBorrowerEntity> GetCoBorrowerAsync(string token, int id);
        Task<IReadOnlyList<MortgageDocumentEntity>> GetDocumentsAsync(string token);
        Task<bool> DeleteDocumentAsync(string token, MortgageDocumentEntity entity);
        /// <summary>
        /// Unlike the other write calls, this returns the created document entity instead of a
        /// bool, and the document is given by a type id and a file URL string.
        /// </summary>
        Task<MortgageDocumentEntity> AddDocumentAsync(string token, int typeId, string fileUrl);
        Task<bool> SaveDataAsync(string token);
    }
}
