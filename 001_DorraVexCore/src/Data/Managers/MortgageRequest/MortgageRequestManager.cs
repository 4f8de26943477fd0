/*
 * Adapts the mortgage request REST service for the rest of the app: each method awaits one or more
 * service calls and converts between DTOs and entities with the Map extension methods. Most
 * methods take a token string and pass it through unchanged, and RegistrationMortgageRequestAsync
 * is the one that returns a Token. Reads turn a null service result into null or an empty list,
 * and several writes return false on null or empty input without calling the service. Composite
 * methods build on the single ones: full personal info is handled section by section, and list
 * setters send one item per call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DorraVex.Core.Data.DTO.MortgageRequest;
using DorraVex.Core.Data.DTO.MortgageRequest.Fill;
using DorraVex.Core.Data.Entity.MortgageRequest;
using DorraVex.Core.Data.Entity.MortgageRequest.Fill;
using DorraVex.Core.Data.Entity.MortgageRequest.Question;
using DorraVex.Core.Data.Mappers;
using DorraVex.Core.Data.Services.Rest.MortgageRequest;

namespace DorraVex.Core.Data.Managers.MortgageRequest
{
    public sealed class MortgageRequestManager : IMortgageRequestManager
    {
        /// <summary>
        /// The only state; every operation goes through this injected service.
        /// </summary>
        private IMortgageRequestService _mortgageRequestService;

        public MortgageRequestManager(IMortgageRequestService mortgageRequestService)
        {
            _mortgageRequestService = mortgageRequestService;
        }

        /// <summary>
        /// A null result gives an empty list, so callers never receive null here.
        /// </summary>
        public async Task<IReadOnlyList<MortgageRequestEntity>> GetRequestsAsync()
        {
            var result = await _mortgageRequestService.GetRequestsAsync();

            return result == null ?
                new List<MortgageRequestEntity>() :
                result.Select(x => x.Map()).ToList();
        }

        /// <summary>
        /// With a null result, CanCreate is false and ClientId is not set. Otherwise a missing
        /// ClientId is replaced by the default of its type, so a missing id and a default one look
        /// the same to callers.
        /// </summary>
        public async Task<MortgageRequestStatusEntity> CheckMortgageStatusAsync(int flatId, string clientPhone)
        {
            var result = await _mortgageRequestService.CheckMortgageStatusAsync(flatId, clientPhone);

            return result != null ?
                new MortgageRequestStatusEntity
                {
                    CanCreate = result.CanCreate,
                    ClientId = result.ClientId ?? default
                } :
                new MortgageRequestStatusEntity
                {
                    CanCreate = false
                };
        }

        /// <summary>
        /// Packs the three arguments into a registration DTO. A null result is reported as a failed
        /// registration with no Token; otherwise the response's Status and Token are returned.
        /// </summary>
        public async Task<MortgageRequestRegistrationEntity> RegistrationMortgageRequestAsync(string fullName, int clientId, int flatId)
        {
            var request = new MortgageRegistrationRequestDto
            {
                FullName = fullName,
                ClientId = clientId,
                FlatId = flatId
            };

            var result = await _mortgageRequestService.RegistrationMortgageRequest(request);

            if (result == null)
            {
                return new MortgageRequestRegistrationEntity
                {
                    IsSuccessRegistration = false
                };
            }
            return new MortgageRequestRegistrationEntity
            {
                IsSuccessRegistration = result.Status,
                Token = result.Token
            };
        }

        /// <summary>
        /// The single-section getters return null when the service returns nothing.
        /// </summary>
        public async Task<CreditEntity> GetCreditDataAsync(string token)
        {
            var result = await _mortgageRequestService.GetCreditData(token);
            return result == null ? null : result.Map();
        }

        /// <summary>
        /// A null creditData returns false without contacting the service; otherwise the result is
        /// whatever the service reports.
        /// </summary>
        public async Task<bool> SetCreditDataAsync(string token, CreditEntity creditData)
        {
            if (creditData == null)
            {
                return false;
            }
            return await _mortgageRequestService.SetCreditData(token, creditData.Map());
        }

        /// <summary>
        /// The ways to repay a credit, read from the "return_method" list of the mortgage
        /// directory; empty when the directory has none.
        /// </summary>
        public async Task<IReadOnlyList<QuestionEntity>> GetReturnTypes()
        {
            var directory = await GetMortgageDirectory();
            var returnMethods = directory.GetReturnMethod();
            return returnMethods == null ?
                new List<QuestionEntity>() :
                returnMethods.Select(x => x.Map()).ToList();
        }

        public async Task<PersonalInfoEntity> GetPersonalInfoAsync(string token)
        {
            var result = await _mortgageRequestService.GetPersonalInfoAsync(token);
            return result == null ? null : result.Map();
        }

        public Task<bool> SetPeronalInfoAsync(string token, PersonalInfoEntity entity)
            => _mortgageRequestService.SetPeronalInfoAsync(token, entity.Map());

        public async Task<EducationEntity> GetEducationAsync(string token)
        {
            var result = await _mortgageRequestService.GetEducationAsync(token);
            return result == null ? null : result.Map();
        }

        public Task<bool> SetEducationAsync(string token, EducationEntity entity)
            => _mortgageRequestService.SetEducationAsync(token, entity.Map());

        public async Task<ExperienceEntity> GetExperienceAsync(string token)
        {
            var result = await _mortgageRequestService.GetExperienceAsync(token);
            return result == null ? null : result.Map();
        }

        public Task<bool> SetExperienceAsync(string token, ExperienceEntity entity)
            => _mortgageRequestService.SetExperienceAsync(token, entity.Map());

        /// <summary>
        /// The four sections are fetched one after another, not in parallel. Each may be null when
        /// the service returns nothing, so the composed entity can hold null parts.
        /// </summary>
        public async Task<FullPersonalInfoEntity> GetFullPersonalInfoAsync(string token)
        {
            var personalInfo = await GetPersonalInfoAsync(token);
            var education = await GetEducationAsync(token);
            var experience = await GetExperienceAsync(token);
            var family = await GetFamilyAsync(token);

            return new FullPersonalInfoEntity(personalInfo, education, experience, family);
        }

        /// <summary>
        /// Saves the sections in the order personal info, education, experience, family, and stops
        /// at the first false. If education fails, experience and family are never sent and the
        /// method returns false, though personal info has already been sent.
        /// </summary>
        public async Task<bool> SetFullPersonalInfoAsync(string token, FullPersonalInfoEntity entity)
        {
            var personalInfoResult = await SetPeronalInfoAsync(token, entity.PersonalInfo);
            // Each ternary either awaits the next save or carries the earlier false forward
            // unchanged, which is what skips the later calls.
            var educationResult = personalInfoResult ? await SetEducationAsync(token, entity.Education) : personalInfoResult;
            var experienceResult = educationResult ? await SetExperienceAsync(token, entity.Experience) : educationResult;
            var familyResult = experienceResult ? await SetFamilyAsync(token, entity.Family) : experienceResult;

            return familyResult;
        }

        public async Task<FamilyEntity> GetFamilyAsync(string token)
        {
            var result = await _mortgageRequestService.GetFamilyAsync(token);
            return result == null ? null : result.Map();
        }

        public Task<bool> SetFamilyAsync(string token, FamilyEntity entity)
            => _mortgageRequestService.SetFamilyAsync(token, entity.Map());

        /// <summary>
        /// Never returns null: a null service result is replaced by an empty dictionary, so
        /// GetReturnTypes always has a directory to read from.
        /// </summary>
        public async Task<MortgageDirectoryEntity> GetMortgageDirectory()
        {
            var result = await _mortgageRequestService.GetMortgageDirectory();
            return new MortgageDirectoryEntity(result ?? new Dictionary<string, IReadOnlyList<DirectoryDto>>());
        }

        public async Task<MortgageRequestRegistrationInfoEntity> GetMortgageRegInfo(string token)
        {
            var result = await _mortgageRequestService.GetMortgageRegInfo(token);
            return result == null ? null : result.Map();
        }

        public async Task<IReadOnlyList<MortgageBankRequestEntity>> GetBankRequestsAsync(string token)
        {
            var result = await _mortgageRequestService.GetBankRequestsAsync(token);
            return result == null ?
                new List<MortgageBankRequestEntity>() :
                result.Select(x => x.Map()).ToList();
        }

        public async Task<IReadOnlyList<WorkPlaceEntity>> GetWorkPlacesAsync(string token)
        {
            var result = await _mortgageRequestService.GetWorkPlaces(token);
            return result == null || !result.Any() ?
                new List<WorkPlaceEntity>() :
                result.Select(x => x.Map()).ToList();
        }

        /// <summary>
        /// Returns false for null or empty input. Otherwise it sends each work place with its own
        /// call, waits for each before starting the next, and does not stop on a failure. For three
        /// places answered true, false, true, all three calls are made and the method returns
        /// false.
        /// </summary>
        public async Task<bool> SetWorkPlacesAsync(string token, IReadOnlyList<WorkPlaceEntity> workPlaceEntities)
        {
            if (workPlaceEntities == null || !workPlaceEntities.Any())
            {
                return false;
            }
            var resultList = new List<bool>();

            foreach (var workPlaceEntity in workPlaceEntities)
            {
                var result = await SetWorkPlace(token, workPlaceEntity);
                resultList.Add(result);
            }

            // All is true only when every call succeeded. resultList is never empty here because
            // empty input has already returned false.
            return resultList.All(item => item);
        }

        public Task<bool> SetWorkPlace(string token, WorkPlaceEntity entity)
            => _mortgageRequestService.SetWorkPlace(token, entity.Map());

        public Task<bool> DeleteWorkPlacesAsync(string token, WorkPlaceEntity entity)
            => _mortgageRequestService.DeleteWorkPlace(token, entity.Map());

        public async Task<PassportEntity> GetPassportDataAsync(string token)
        {
            var result = await _mortgageRequestService.GetPassportAsync(token);
            return result == null ? null : result.Map();
        }

        public Task<bool> SetPassportDataAsync(string token, PassportEntity entity)
            => _mortgageRequestService.SetPassportAsync(token, entity.Map());

        /// <summary>
        /// The transport flag is passed through to the service unchanged; the estate setters and
        /// DeleteEstate take the same flag.
        /// </summary>
        public async Task<IReadOnlyList<EstateEntity>> GetEstates(string token, bool transport)
        {
            var result = await _mortgageRequestService.GetEstatesAsync(token, transport);

            return result == null || !result.Any() ?
                new List<EstateEntity>() :
                result.Select(x => x.Map()).ToList();
        }

        /// <summary>
        /// Same scheme as SetWorkPlacesAsync: false for null or empty input, one sequential call
        /// per estate without stopping on failure, and true only if every call returned true.
        /// </summary>
        public async Task<bool> SetEstates(string token, IReadOnlyList<EstateEntity> entities, bool transport)
        {
            if (entities == null || !entities.Any())
            {
                return false;
            }
            var resultList = new List<bool>();
            foreach (var estateEntity in entities)
            {
                var result = await SetEstate(token, estateEntity, transport);
                resultList.Add(result);
            }

            return resultList.All(item => item);
        }

        public Task<bool> SetEstate(string token, EstateEntity entity, bool transport)
            => _mortgageRequestService.SetEstateAsync(token, entity.Map(), transport);

        public Task<bool> DeleteEstate(string token, EstateEntity entity, bool transport)
            => _mortgageRequestService.DeleteEstateAsync(token, entity.Map(), transport);

        public async Task<FillStatusEntity> GetFillStatusAsync(string token)
        {
            var result = await _mortgageRequestService.GetFillStatusAsync(token);
            return result == null ? null : result.Map();
        }

        public Task<bool> AddCoBorrower(string token, CoBorrowerEntity entity)
            => _mortgageRequestService.AddCoBorrower(token, entity.Map());

        public async Task<IReadOnlyList<CoBorrowerEntity>> GetCoBorrowers(string token)
        {
            var result = await _mortgageRequestService.GetCoBorrowersAsync(token);
            if (result == null || !result.Any())
            {
                return new List<CoBorrowerEntity>();
            }
            return result.Select(x => x.Map()).ToList();

        }

        /// <summary>
        /// Downloads the whole co-borrower list and picks the first entry with a matching Id, so
        /// each lookup costs one full list request. It returns the default value when no entry
        /// matches, including when the list is empty.
        /// </summary>
        public async Task<CoBorrowerEntity> GetCoBorrowerAsync(string token, int id)
        {
            var coBorrowers = await GetCoBorrowers(token);
            return coBorrowers.FirstOrDefault(x => x.Id == id);
        }

        public async Task<IReadOnlyList<MortgageDocumentEntity>> GetDocumentsAsync(string token)
        {
            var result = await _mortgageRequestService.GetDocumentsAsync(token);
            if (result == null || !result.Any())
            {
                return new List<MortgageDocumentEntity>();
            }

            return result.Select(x => x.Map()).ToList();
        }

        public Task<bool> DeleteDocumentAsync(string token, MortgageDocumentEntity entity)
            => _mortgageRequestService.DeleteDocument(token, entity.Map());

        /// <summary>
        /// Reads the local file at fileUrl, sends its bytes as a Base64 string and builds the
        /// entity from the response's Id and Preview plus the typeId argument. Base64 turns every 3
        /// bytes into 4 characters, so a 300000-byte file is sent as a 400000-character string. A
        /// null response gives null.
        /// </summary>
        public async Task<MortgageDocumentEntity> AddDocumentAsync(string token, int typeId, string fileUrl)
        {
            using (FileStream stream = File.OpenRead(fileUrl))
            {
                // The buffer is sized to the whole file, so the entire file is held in memory
                // before encoding.
                byte[] buffer = new byte[stream.Length];
                stream.Read(buffer, 0, buffer.Length);
                string base64string = Convert.ToBase64String(buffer);

                // The upload is awaited inside the using block, so the file stays open until the
                // service answers.
                var result = await _mortgageRequestService.AddDocument(token, typeId, base64string);

                if (result != null)
                {
                    return new MortgageDocumentEntity
                    {
                        Id = result.Id,
                        TypeId = typeId,
                        Preview = result.Preview
                    };
                }
                return null;
            }
        }

        public Task<bool> SaveDataAsync(string token)
            => _mortgageRequestService.SaveDataAsync(token);
    }
}
