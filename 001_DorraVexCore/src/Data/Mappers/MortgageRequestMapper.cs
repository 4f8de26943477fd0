/*
 * Converts between the transfer objects of the mortgage-request and reservation flows and their
 * domain entities through stateless extension methods, all named Map, so the argument type picks
 * the direction. Several pairs map both ways, while others go one way only, such as the request,
 * bank request, registration info, fill status and reservation mappings. Integer flags on the DTO
 * side become booleans and are written back as 1 or 0, and dates travel as strings in DateFormat
 * with the invariant culture. Each method reads members of its argument, so a null source throws
 * NullReferenceException.
 */
using DorraVex.Core.Data.DTO.Cabinet;
using DorraVex.Core.Data.DTO.MortgageRequest;
using DorraVex.Core.Data.DTO.MortgageRequest.Fill;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Entity.Cabinet;
using DorraVex.Core.Data.Entity.MortgageRequest;
using DorraVex.Core.Data.Entity.MortgageRequest.Fill;
using DorraVex.Core.Data.Entity.MortgageRequest.Question;
using System;
using System.Globalization;

namespace DorraVex.Core.Data.Mappers
{
    public static class MortgageRequestMapper
    {
        /// <summary>
        /// Every date parse and format here uses this pattern with the invariant culture, so 5
        /// March 2021 is always written as "2021-03-05" whatever the device locale.
        /// </summary>
        public const string DateFormat = "yyyy-MM-dd";

        /// <summary>
        /// Mikodp is copied into MortgageManager and Mrkodp into AgencyManager; the other fields
        /// are copied by the same name.
        /// </summary>
        public static MortgageRequestEntity Map(this MortgageRequestDto dto)
        {
            return new MortgageRequestEntity
            {
                Id = dto.Id,
                Client = dto.Client,
                Status = dto.Status,
                Date = dto.Date,
                Flat = dto.Flat,
                Token = dto.Token,
                MortgageStatus = dto.MortgageStatus,
                MortgageManager = dto.Mikodp,
                AgencyManager = dto.Mrkodp
            };
        }

        public static MortgageBankRequestEntity Map(this MortgageBankRequestDto dto)
        {
            return new MortgageBankRequestEntity
            {
                Id = dto.Id,
                BankName = dto.BankName,
                StatusName = dto.StatusName
            };
        }

        /// <summary>
        /// Only a flag value of exactly 1 becomes true; 0, 2 or -1 all become false.
        /// </summary>
        public static CreditEntity Map(this CreditDataDto dto)
        {
            return new CreditEntity
            {
                City = dto.City,
                Cost = dto.Cost,
                InsuranceLife = dto.InsuranceLife == 1,
                InsuranceProperty = dto.InsuranceProperty == 1,
                MaternalCapital = dto.MaternalCapital == 1,
                MaternalSum = dto.MaternalSum,
                Subsidy = dto.Subsidy == 1,
                SubsidySum = dto.SubsidySum,
                Sum = dto.Sum,
                Target = dto.Target,
                PaymentDate = dto.PaymentDate
            };
        }

        /// <summary>
        /// Booleans are written back as 1 or 0, so a DTO flag of 2 that goes through the entity
        /// returns as 0.
        /// </summary>
        public static CreditDataDto Map(this CreditEntity entity)
        {
            return new CreditDataDto
            {
                City = entity.City,
                Cost = entity.Cost,
                InsuranceLife = entity.InsuranceLife ? 1 : 0,
                InsuranceProperty = entity.InsuranceProperty ? 1 : 0,
                MaternalCapital = entity.MaternalCapital ? 1 : 0,
                MaternalSum = entity.MaternalSum,
                Subsidy = entity.Subsidy ? 1 : 0,
                SubsidySum = entity.SubsidySum,
                Sum = entity.Sum,
                Target = entity.Target,
                PaymentDate = entity.PaymentDate
            };
        }

        public static PersonalInfoEntity Map(this PersonalInfoDto dto)
        {
            // Birthday starts as the current time, so an empty or null Birthday string leaves the
            // entity with "now" and not with an empty date.
            var birthday = DateTime.Now;
            var surnameChangeDate = DateTime.MinValue;

            if (!string.IsNullOrEmpty(dto.Birthday))
            {
                // A failed TryParseExact sets its out value to DateTime.MinValue and does not keep
                // the default, so "05.03.2021" gives 0001-01-01 and not the current time.
                DateTime.TryParseExact(dto.Birthday, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out birthday);
            }

            if (!string.IsNullOrEmpty(dto.SurnameDate))
            {
                // Empty and unparsable surname dates both leave DateTime.MinValue, which the
                // mapping below treats as "no date" and turns into null.
                DateTime.TryParseExact(dto.SurnameDate, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out surnameChangeDate);
            }

            // SurnameNew fills PreviousSurname, and the change flag is true only when
            // SurnameChange is exactly 1.
            return new PersonalInfoEntity
            {
                Birthday = birthday,
                Email = dto.Email,
                Gender = dto.Sex,
                Phone = dto.Phone,
                SurnameChangeDate = surnameChangeDate != DateTime.MinValue ? surnameChangeDate : (DateTime?)null,
                IsSurnameChanged = dto.SurnameChange == 1,
                Nationality = dto.Nationality,
                PreviousSurname = dto.SurnameNew,
                Name = dto.Name,
                Surame = dto.Surame,
                Patronymic = dto.Patronymic
            };
        }

        public static PersonalInfoDto Map(this PersonalInfoEntity entity)
        {
            // Birthday is always formatted, so an entity holding DateTime.MinValue is sent as
            // "0001-01-01".
            var birthday = entity.Birthday.ToString(DateFormat, CultureInfo.InvariantCulture);

            string surnameChangeDate = null;

            if (entity.SurnameChangeDate.HasValue)
            {
                surnameChangeDate = entity.SurnameChangeDate.Value.ToString(DateFormat, CultureInfo.InvariantCulture);
            }

            // SurnameDate is sent only when IsSurnameChanged is true and is an empty string
            // otherwise, even if a date is stored; a change with no date sends null. A missing
            // previous surname is sent as an empty string.
            return new PersonalInfoDto
            {
                Birthday = birthday,
                SurnameDate = entity.IsSurnameChanged ? surnameChangeDate : string.Empty,
                Email = entity.Email,
                Sex = entity.Gender,
                Phone = entity.Phone,
                SurnameChange = entity.IsSurnameChanged ? 1 : 0,
                Nationality = entity.Nationality,
                SurnameNew = entity.PreviousSurname ?? string.Empty,
                Name = entity.Name,
                Surame = entity.Surame,
                Patronymic = entity.Patronymic
            };
        }

        public static EducationDto Map(this EducationEntity entity)
        {
            return new EducationDto
            {
                EducationType = entity.EducationType,
                OrgName = entity.EducationInstitution
            };
        }

        public static EducationEntity Map(this EducationDto dto)
        {
            return new EducationEntity
            {
                EducationInstitution = dto.OrgName,
                EducationType = dto.EducationType
            };
        }

        /// <summary>
        /// Income strings that are empty or null stay 0.
        /// </summary>
        public static ExperienceEntity Map(this ExperienceDto dto)
        {
            var extraIncome = 0;
            var seriallyIncome = 0;

            if (!string.IsNullOrEmpty(dto.ExtraIncome))
            {
                // int.TryParse uses the current culture and also yields 0 on failure, so "12 000",
                // "1500.50" or a value above int.MaxValue is stored as 0 without any error.
                int.TryParse(dto.ExtraIncome, out extraIncome);
            }

            if (!string.IsNullOrEmpty(dto.SeriallyIncome))
            {
                int.TryParse(dto.SeriallyIncome, out seriallyIncome);
            }

            return new ExperienceEntity
            {
                ExtraIncome = extraIncome,
                SeriallyIncome = seriallyIncome,
                VerifiedIncome = dto.VerifiedIncome,
                CountWorkPlace = dto.CountWorkPlace,
                TotalExperience = dto.AllExp
            };
        }

        public static ExperienceDto Map(this ExperienceEntity entity)
        {
            // Zero incomes come back as "0" and not as an empty string, so an empty input returns
            // as "0" after a round trip.
            return new ExperienceDto
            {
                AllExp = entity.TotalExperience,
                CountWorkPlace = entity.CountWorkPlace,
                ExtraIncome = entity.ExtraIncome.ToString(),
                SeriallyIncome = entity.SeriallyIncome.ToString(),
                VerifiedIncome = entity.VerifiedIncome
            };
        }

        public static MortgageRequestRegistrationInfoEntity Map(this MortgageRegistrationRequestDto entity)
        {
            return new MortgageRequestRegistrationInfoEntity
            {
                FullName = entity.FullName,
                ClientId = entity.ClientId,
                FlatId = entity.FlatId
            };
        }

        /// <summary>
        /// Child and Contract travel as 1 or 0 and are read back as true only for exactly 1;
        /// ChildCount is copied apart from Child, and the two are never checked against each other.
        /// </summary>
        public static FamilyDto Map(this FamilyEntity entity)
        {
            return new FamilyDto
            {
                Child = entity.HasChildren ? 1 : 0,
                ChildCount = entity.ChildrenCount,
                Contract = entity.HasMarriageContract ? 1 : 0,
                Status = entity.Status
            };
        }

        public static FamilyEntity Map(this FamilyDto dto)
        {
            return new FamilyEntity
            {
                ChildrenCount = dto.ChildCount,
                HasChildren = dto.Child == 1,
                HasMarriageContract = dto.Contract == 1,
                Status = dto.Status
            };
        }

        /// <summary>
        /// OrganisationNane and OrganisationName map to each other, as do Income and Incoming;
        /// every other field keeps its name in both directions.
        /// </summary>
        public static WorkPlaceEntity Map(this WorkPlaceDto dto)
        {
            return new WorkPlaceEntity
            {
                Address = dto.Address,
                Employment = dto.Employment,
                Experience = dto.Experience,
                FieldActivity = dto.FieldActivity,
                Id = dto.Id,
                Incoming = dto.Income,
                OrganisationAge = dto.OrganisationAge,
                OrganisationInn = dto.OrganisationInn,
                OrganisationName = dto.OrganisationNane,
                OrganisationPhone = dto.OrganisationPhone,
                OrganisationWebSite = dto.OrganisationWebSite,
                Position = dto.Position,
                StaffCount = dto.StaffCount,
                TypeOwner = dto.TypeOwner
            };
        }

        public static WorkPlaceDto Map(this WorkPlaceEntity entity)
        {
            return new WorkPlaceDto
            {
                Address = entity.Address,
                Employment = entity.Employment,
                Experience = entity.Experience,
                FieldActivity = entity.FieldActivity,
                Id = entity.Id,
                Income = entity.Incoming,
                OrganisationAge = entity.OrganisationAge,
                OrganisationInn = entity.OrganisationInn,
                OrganisationNane = entity.OrganisationName,
                OrganisationPhone = entity.OrganisationPhone,
                OrganisationWebSite = entity.OrganisationWebSite,
                Position = entity.Position,
                StaffCount = entity.StaffCount,
                TypeOwner = entity.TypeOwner
            };
        }

        public static PassportDto Map(this PassportEntity entity)
        {
            // A missing issue date is sent as an empty string and not as null.
            return new PassportDto
            {
                SeriaDoc = entity.SeriaDoc,
                NumDoc = entity.NumDoc,
                IssuedBy = entity.IssuedBy,
                KodPodrazd = entity.KodPodrazd,
                AddressReg = entity.AddressReg,
                DateOfIssue = entity.DateOfIssue?.ToString(DateFormat, CultureInfo.InvariantCulture) ?? string.Empty,
                ActualAdress = entity.ActualAdress,
                Inn = entity.Inn,
                Snils = entity.Snils
            };
        }

        public static PassportEntity Map(this PassportDto dto)
        {
            // As with Birthday, an empty issue date becomes the current time and an unparsable one
            // becomes DateTime.MinValue, so this direction never produces a null DateOfIssue.
            var dateOfIssue = DateTime.Now;

            if (!string.IsNullOrEmpty(dto.DateOfIssue))
            {
                DateTime.TryParseExact(dto.DateOfIssue, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateOfIssue);
            }

            return new PassportEntity
            {
                SeriaDoc = dto.SeriaDoc,
                NumDoc = dto.NumDoc,
                IssuedBy = dto.IssuedBy,
                KodPodrazd = dto.KodPodrazd,
                AddressReg = dto.AddressReg,
                DateOfIssue = dateOfIssue,
                ActualAdress = dto.ActualAdress,
                Inn = dto.Inn,
                Snils = dto.Snils
            };
        }

        /// <summary>
        /// BankBurden is true only for exactly 1 and is written back as 1 or 0.
        /// </summary>
        public static EstateEntity Map(this EstateDto dto)
        {
            return new EstateEntity
            {
                Id = dto.Id,
                Name = dto.Name,
                Comment = dto.Comment,
                Region = dto.Region,
                BuyYear = dto.BuyYear,
                BankBurden = dto.BankBurden == 1
            };
        }

        public static EstateDto Map(this EstateEntity entity)
        {
            return new EstateDto
            {
                Id = entity.Id,
                Name = entity.Name,
                Comment = entity.Comment,
                Region = entity.Region,
                BuyYear = entity.BuyYear,
                BankBurden = entity.BankBurden ? 1 : 0
            };
        }

        public static FillStatusEntity Map(this FillStatusDto dto)
        {
            // A section counts as filled only when its value is exactly 100, so 99 gives false,
            // while All is true for any positive value.
            return new FillStatusEntity
            {
                Experience = dto.Experience == 100,
                Family = dto.Family == 100,
                Education = dto.Education == 100,
                Transport = dto.Transport == 100,
                Estate = dto.Estate == 100,
                Work = dto.Work == 100,
                Passport = dto.Passport == 100,
                Personal = dto.Personal == 100,
                Credit = dto.Credit == 100,
                Documents = dto.Documents == 100,
                All = dto.All > 0
            };
        }

        public static CoBorrowerDto Map(this CoBorrowerEntity entity)
        {
            return new CoBorrowerDto
            {
                Id = entity.Id,
                FullName = entity.FullName,
                RegisterAddress = entity.RegisterAddress,
                ActualAdress = entity.ActualAdress,
                Inn = entity.Inn,
                Snils = entity.Snils
            };
        }

        public static CoBorrowerEntity Map(this CoBorrowerDto dto)
        {
            return new CoBorrowerEntity
            {
                Id = dto.Id,
                FullName = dto.FullName,
                RegisterAddress = dto.RegisterAddress,
                ActualAdress = dto.ActualAdress,
                Inn = dto.Inn,
                Snils = dto.Snils
            };
        }

        public static MortgageDocumentEntity Map(this MortgageDocumentDto dto)
        {
            return new MortgageDocumentEntity
            {
                Id = dto.Id,
                TypeId = dto.TypeId,
                Preview = dto.Preview
            };
        }

        public static MortgageDocumentDto Map(this MortgageDocumentEntity entity)
        {
            return new MortgageDocumentDto
            {
                Id = entity.Id,
                TypeId = entity.TypeId,
                Preview = entity.Preview
            };
        }

        /// <summary>
        /// A directory entry becomes a question entity by copying only Id and Name.
        /// </summary>
        public static QuestionEntity Map(this DirectoryDto dto)
        {
            return new QuestionEntity
            {
                Id = dto.Id,
                Name = dto.Name
            };
        }

        public static CreditManagerEntity Map(this CreditManagerDto dto)
        {
            return new CreditManagerEntity()
            {
                ManagerId = dto.ManagerId,
                FullName = dto.FullName
            };
        }

        public static ReservationResponseEntity Map(this ReservationResponseDto dto)
        {
            // The nested flat goes through RecentsMapper.Map, which reads members of dto.Flat, so
            // a response without a flat throws.
            return new ReservationResponseEntity()
            {
                Id = dto.Id,
                Status = dto.Status,
                ClientId = dto.ClientId,
                ClientName = dto.ClientName,
                ClientPhone = dto.ClientPhone,
                Manager = dto.Manager,
                ManagerPhone = dto.ManagerPhone,
                ManagerComment = dto.ManagerComment,
                Flat = RecentsMapper.Map(dto.Flat)
            };
        }

        public static ReservationRequestDto Map(this ReservationEntity entity)
        {
            // ReservationType is sent as PaymentType; missing dates become empty strings, and
            // CreditManagerId is null when no credit manager is set.
            return new ReservationRequestDto()
            {
                ClientId = entity.ClientId,
                FlatId = entity.FlatId,
                Surname = entity.Surname,
                Name = entity.Name,
                Patronymic = entity.Patronymic,
                AddressReg = entity.AddressReg,
                SeriaDoc = entity.SeriaDoc,
                NumDoc = entity.NumDoc,
                IssuedBy = entity.IssuedBy,
                DateOfIssue = entity.DateOfIssue?.ToString(DateFormat, CultureInfo.InvariantCulture) ?? string.Empty,
                KodPodrazd = entity.KodPodrazd,
                Birthday = entity.Birthday?.ToString(DateFormat, CultureInfo.InvariantCulture) ?? string.Empty,
                Sex = entity.Sex,
                Phone = entity.Phone,
                Email = entity.Email,
                PaymentType = entity.ReservationType,
                PaymentForm = entity.PaymentForm,
                Documents = entity.Documents,
                AddressLive = entity.AddressLive,
                AddressMatch = entity.AddressMatch,
                Comment = entity.Comment,
                CreditManagerId = entity.CreditManager?.ManagerId
            };
        }
    }
}
