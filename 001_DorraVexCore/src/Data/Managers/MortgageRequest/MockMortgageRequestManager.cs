/*
 * Implements IMortgageRequestManager by returning fixed in-memory entities for each step of a
 * mortgage request: status check, registration, credit data, the personal-info sections, bank
 * requests, work places, co-borrowers, estates and documents. Only GetMortgageDirectory calls the
 * injected IMortgageRequestService, and no other member reads its token or arguments. Each getter
 * builds a new object on every call, and the setters that return a value store nothing, so a later
 * get never reflects an earlier set. Results are delivered in three ways: async methods with no
 * await complete synchronously, Task.Run produces the value on the thread pool, and Task.Delay
 * with ContinueWith completes about three seconds later.
 */
using DorraVex.Core.Data.Entity.MortgageRequest;
using DorraVex.Core.Data.Entity.MortgageRequest.Fill;
using DorraVex.Core.Data.Entity.MortgageRequest.Question;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Services.Rest.MortgageRequest;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DorraVex.Core.Data.Managers.MortgageRequest
{
    public class MockMortgageRequestManager : IMortgageRequestManager
    {
        /// <summary>
        /// Read only by GetMortgageDirectory. Every other member builds its result locally.
        /// </summary>
        private readonly IMortgageRequestService _mortgageRequestService;

        public MockMortgageRequestManager(IMortgageRequestService mortgageRequestService)
        {
            _mortgageRequestService = mortgageRequestService;
        }

        /// <summary>
        /// Ignores flatId and clientPhone, so any flat and phone report that a request can be
        /// created, always for ClientId 123456.
        /// </summary>
        public Task<MortgageRequestStatusEntity> CheckMortgageStatusAsync(int flatId, string clientPhone)
        {
            return Task.Run(() =>
            {
                return new MortgageRequestStatusEntity
                {
                    CanCreate = true,
                    ClientId = 123456
                };
            });
        }

        /// <summary>
        /// Has no await, so it runs synchronously and returns an already-completed task. A new list
        /// is built on each call.
        /// </summary>
        public async Task<IReadOnlyList<QuestionEntity>> GetReturnTypes()
        {
            return new List<QuestionEntity>()
            {
                new QuestionEntity
                {
                    Name = "Годовая рассрочка",
                    Id = 201
                },
                new QuestionEntity
                {
                    Name = "Под залог недвижимости",
                    Id = 202
                }
            };
        }

        /// <summary>
        /// The token is ignored, so every request token returns the same credit data. Cost and Sum
        /// are strings and are passed through exactly as written here.
        /// </summary>
        public Task<CreditEntity> GetCreditDataAsync(string token)
        {
            return Task.Run(() =>
            {
                return new CreditEntity
                {
                    Bank = new QuestionEntity { Name = "ПАО «АК БАРС» Банк", Id = 191 },
                    City = "Москва",
                    Cost = "6 999 0000",
                    PaymentDate = 25,
                    Program = new QuestionEntity { Name = "Быстрый займ", Id = 200 },
                    Sum = "5 990 000",

                    InsuranceLife = true,
                    InsuranceProperty = false,
                    MaternalSum = "0",
                    MaternalCapital = false,
                    ReturnMethod = new QuestionEntity { Name = "Частями", Id = 2222 },
                    Subsidy = false,
                    SubsidySum = "0",
                    Target = "На покупку жилья"
                };
            });
        }

        /// <summary>
        /// The list is built eagerly, before the delay starts. Both entries pair a display Status
        /// text with a matching MortgageStatus value (InProgress and Filling), so code that filters
        /// by either field sees them the same way.
        /// </summary>
        public Task<IReadOnlyList<MortgageRequestEntity>> GetRequestsAsync()
        {
            IReadOnlyList<MortgageRequestEntity> reueqsts = new List<MortgageRequestEntity>
            {
                new MortgageRequestEntity
                {
                    Client = "Петров Петр",
                    Status = "На рассмотрении",
                    MortgageStatus = MortgageStatus.InProgress,
                    AgencyManager = "Сидорова Мария Ивановна, 80000000001, manager1@agency.example",
                    MortgageManager = "Кузнецова Ольга Павловна, 80000000002, manager2@agency.example"
                },
                new MortgageRequestEntity
                {
                    Client = "Иванов Иван",
                    Status = "Заполняется",
                    MortgageStatus = MortgageStatus.Filling,
                    AgencyManager = "Сидорова Мария Ивановна, 80000000001, manager1@agency.example",
                    MortgageManager = "Кузнецова Ольга Павловна, 80000000002, manager2@agency.example"
                }

        };

            // The continuation only hands back the list built above. The returned task completes
            // about three seconds after the call, and the same list instance is returned for that
            // call.
            return Task.Delay(TimeSpan.FromSeconds(3)).ContinueWith((task) => reueqsts);
        }

        /// <summary>
        /// Always reports a successful registration with the same token, whatever name, client or
        /// flat is passed.
        /// </summary>
        public Task<MortgageRequestRegistrationEntity> RegistrationMortgageRequestAsync(string fullName, int clientId, int flatId)
        {
            return Task.Run(() =>
            {
                return new MortgageRequestRegistrationEntity
                {
                    IsSuccessRegistration = true,
                    Token = "1234567890"
                };
            });
        }

        /// <summary>
        /// Discards creditData and reports success, so GetCreditDataAsync still returns its own
        /// fixed values afterwards.
        /// </summary>
        public Task<bool> SetCreditDataAsync(string token, CreditEntity creditData)
        {
            return Task.Run(() =>
            {
                return true;
            });
        }

        /// <summary>
        /// Completes synchronously. SurnameChangeDate is recomputed on each call, so its value
        /// moves with the clock.
        /// </summary>
        public async Task<PersonalInfoEntity> GetPersonalInfoAsync(string token)
        {
            // DateTime.Parse uses the thread's current culture, so whether 12 is read as the day
            // or the month depends on that culture.
            return new PersonalInfoEntity()
            {
                Birthday = DateTime.Parse("12.10.1998"),
                Email = "test@test.ru",
                Gender = "мужской",
                Name = "Петр",
                Surame = "Петров",
                Patronymic = "Петрович",
                IsSurnameChanged = true,
                Nationality = "Русский",
                Phone = "+790000000000",
                PreviousSurname = "Иванов",
                SurnameChangeDate = DateTime.Now.AddYears(-2)
            };
        }
        /// <summary>
        /// Reports success without keeping the entity, so GetPersonalInfoAsync is unaffected.
        /// </summary>
        public Task<bool> SetPeronalInfoAsync(string token, PersonalInfoEntity entity)
        {
            return Task.Run(() =>
            {
                return true;
            });
        }

        /// <summary>
        /// Completes synchronously with one fixed institution and education type.
        /// </summary>
        public async Task<EducationEntity> GetEducationAsync(string token)
        {
            return new EducationEntity()
            {
                EducationInstitution = "ИТМО",
                EducationType = "Высшее"
            };
        }

        public Task<bool> SetEducationAsync(string token, EducationEntity entity)
        {
            return Task.Run(() =>
            {
                return true;
            });
        }

        /// <summary>
        /// Completes synchronously. The income fields and counts are plain numbers with no
        /// derivation from other data.
        /// </summary>
        public async Task<ExperienceEntity> GetExperienceAsync(string token)
        {
      
            return new ExperienceEntity()
            {
                CountWorkPlace = 3,
                ExtraIncome = 10000,
                VerifiedIncome = 40000,
                SeriallyIncome = 5000,
                TotalExperience = 10
            };
        }

        /// <summary>
        /// Unlike the neighbouring setters this one reports false, so a caller that checks the
        /// result will treat saving experience as failed.
        /// </summary>
        public Task<bool> SetExperienceAsync(string token, ExperienceEntity entity)
        {
            return Task.Run(() =>
            {
                return false;
            });
        }

        /// <summary>
        /// Gathers the four sections in a fixed order and passes them to FullPersonalInfoEntity in
        /// that order. Each getter completes synchronously, so the awaits add no delay, and an
        /// exception in any one of them propagates before the combined entity is built.
        /// </summary>
        public async Task<FullPersonalInfoEntity> GetFullPersonalInfoAsync(string token)
        {
            PersonalInfoEntity personalInfo = await GetPersonalInfoAsync(token);
            EducationEntity education = await GetEducationAsync(token);
            ExperienceEntity experience = await GetExperienceAsync(token);
            FamilyEntity family = await GetFamilyAsync(token);

            return new FullPersonalInfoEntity(personalInfo, education, experience, family);
        }

        /// <summary>
        /// Reports success and keeps nothing. The four section setters are not called.
        /// </summary>
        public Task<bool> SetFullPersonalInfoAsync(string token, FullPersonalInfoEntity entity)
        {
            return Task.Run(() =>
            {
                return true;
            });
        }

        /// <summary>
        /// HasChildren is true and ChildrenCount is 2, so the two fields agree.
        /// </summary>
        public async Task<FamilyEntity> GetFamilyAsync(string token)
        {
            return new FamilyEntity()
            {
                ChildrenCount = 2,
                HasChildren = true,
                HasMarriageContract = false,
                Status = "женат / замужем"
            };
        }

        public Task<bool> SetFamilyAsync(string token, FamilyEntity entity)
        {
            return Task.Run(() =>
            {
                return true;
            });
        }

        /// <summary>
        /// Any exception from the service propagates to the caller.
        /// </summary>
        public async Task<MortgageDirectoryEntity> GetMortgageDirectory()
        {
            Dictionary<string, IReadOnlyList<Data.DTO.MortgageRequest.Fill.DirectoryDto>> directories = await _mortgageRequestService.GetMortgageDirectory();
            // A null result from the service becomes an empty dictionary, so
            // MortgageDirectoryEntity always receives a non-null dictionary.
            return new MortgageDirectoryEntity(directories ?? new Dictionary<string, IReadOnlyList<Data.DTO.MortgageRequest.Fill.DirectoryDto>>());
        }

        /// <summary>
        /// Completes synchronously. The token is ignored, so every token maps to the same name,
        /// flat and client.
        /// </summary>
        public async Task<MortgageRequestRegistrationInfoEntity> GetMortgageRegInfo(string token)
        {
            return new MortgageRequestRegistrationInfoEntity
            {
                FullName = "Test",
                FlatId = 363236,
                ClientId = 807320
            };
        }


        /// <summary>
        /// The list is built on the calling thread before Task.Run, which only returns the existing
        /// reference. Entries cover three statuses and include one very long BankName.
        /// </summary>
        public Task<IReadOnlyList<MortgageBankRequestEntity>> GetBankRequestsAsync(string token)
        {
            IReadOnlyList<MortgageBankRequestEntity> bankRequests = new List<MortgageBankRequestEntity>
            {
                new MortgageBankRequestEntity
                {
                    BankId = 101,
                    BankName = "Bank 1",
                    Id = 1001,
                    StatusName = "На рассмотрении"
                },

                new MortgageBankRequestEntity
                {
                    BankId = 102,
                    BankName = "Bank 2",
                    Id = 1002,
                    StatusName = "Отказ"
                },

                new MortgageBankRequestEntity
                {
                    BankId = 103,
                    BankName = "Bank 3",
                    Id = 1003,
                    StatusName = "Одобрено"
                },
                new MortgageBankRequestEntity
                {
                    BankId = 103,
                    BankName = "Bank 4",
                    Id = 1003,
                    StatusName = "На рассмотрении"
                },

                new MortgageBankRequestEntity
                {
                    BankId = 103,
                    BankName = "Bank 5 Bank 5 Bank 5 Bank 5 Bank 5 Bank 5 Bank 5 Bank 5 Bank 5 Bank 5 Bank 5",
                    Id = 1003,
                    StatusName = "На рассмотрении"
                },

                new MortgageBankRequestEntity
                {
                    BankId = 103,
                    BankName = "Bank 6",
                    Id = 1003,
                    StatusName = "На рассмотрении"
                },
                new MortgageBankRequestEntity
                {
                    BankId = 103,
                    BankName = "Bank 7",
                    Id = 1003,
                    StatusName = "На рассмотрении"
                }
                ,
                new MortgageBankRequestEntity
                {
                    BankId = 103,
                    BankName = "Bank 8",
                    Id = 1003,
                    StatusName = "На рассмотрении"
                },
                new MortgageBankRequestEntity
                {
                    BankId = 103,
                    BankName = "Bank 9",
                    Id = 1003,
                    StatusName = "На рассмотрении"
                }
            };

            return Task.Run(() => bankRequests);
        }

        /// <summary>
        /// Completes synchronously with a single work place. SetWorkPlacesAsync does not change it.
        /// </summary>
        public async Task<IReadOnlyList<WorkPlaceEntity>> GetWorkPlacesAsync(string token)
        {

            return new List<WorkPlaceEntity>()
            {
             
                       new WorkPlaceEntity
                {
                    Address = "Moscow",
                    Employment = "Моряк",
                    Position = "Капитан",
                    FieldActivity = "вооруженные силы"
                }
            };
        }

        /// <summary>
        /// The returned task completes with true about three seconds later. The list passed in is
        /// not read.
        /// </summary>
        public Task<bool> SetWorkPlacesAsync(string token, IReadOnlyList<WorkPlaceEntity> workPlaceEntities)
        {
            return Task.Delay(TimeSpan.FromSeconds(3)).ContinueWith((t) =>
            {
                return true;
            });
        }

        /// <summary>
        /// All PassportEntity properties keep their default values.
        /// </summary>
        public async Task<PassportEntity> GetPassportDataAsync(string token)
        {
            return new PassportEntity
            {
            };
        }

        public Task<bool> DeleteWorkPlacesAsync(string token, WorkPlaceEntity entity)
        {
            throw new NotImplementedException();
        }

        public Task<bool> SetPassportDataAsync(string token, PassportEntity entity)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// The transport flag is ignored, so both kinds of estate return the same empty list.
        /// </summary>
        public async Task<IReadOnlyList<EstateEntity>> GetEstates(string token, bool transport)
        {
            return new List<EstateEntity>()
            {
            };
        }

        public Task<bool> SetEstates(string token, IReadOnlyList<EstateEntity> entities, bool transport)
        {
            throw new NotImplementedException();
        }

        public Task<bool> DeleteEstate(string token, EstateEntity entity, bool transport)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Completes after about three seconds with a FillStatusEntity whose properties hold their
        /// defaults.
        /// </summary>
        public Task<FillStatusEntity> GetFillStatusAsync(string token)
        {
            return Task.Delay(TimeSpan.FromSeconds(3)).ContinueWith((task) =>
            {
                return new FillStatusEntity();
            });
        }

        public Task<bool> AddCoBorrower(string token, CoBorrowerEntity entity)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Completes synchronously with two co-borrowers whose Ids are 1 and 2.
        /// </summary>
        public async Task<IReadOnlyList<CoBorrowerEntity>> GetCoBorrowers(string token)
        {

            return new List<CoBorrowerEntity>()
            {
                new CoBorrowerEntity()
                {
                    Id = 1,
                    FullName = "Test 1"
                },
                    new CoBorrowerEntity()
                {
                    Id = 2,
                    FullName = "Test 2"
                }
            };
        }

        public Task<CoBorrowerEntity> GetCoBorrowerAsync(string token, int id)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Completes synchronously with an empty list, so a caller sees no documents.
        /// </summary>
        public async Task<IReadOnlyList<MortgageDocumentEntity>> GetDocumentsAsync(string token)
        {
            return new List<MortgageDocumentEntity>();
        }

        public Task<bool> DeleteDocumentAsync(string token, MortgageDocumentEntity entity)
        {
            throw new NotImplementedException();
        }

        public Task<MortgageDocumentEntity> AddDocumentAsync(string token, int typeId, string fileUrl)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Completes with true about three seconds later. Nothing is saved and the token is not
        /// read.
        /// </summary>
        public Task<bool> SaveDataAsync(string token)
        {
            return Task.Delay(TimeSpan.FromSeconds(3)).ContinueWith((arg) => true);
        }
    }
}
