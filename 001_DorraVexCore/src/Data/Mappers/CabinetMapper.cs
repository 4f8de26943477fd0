/*
 * Converts API DTOs from the client cabinet (clients, transactions, bookings, deals, contracts and
 * commission lists) into the app's entities and view models. It also has one reverse mapping, from
 * a search-applications entity to its request DTO. Every method is a static extension named Map,
 * so the argument type picks the overload. The deal mappers chain into the flat-array and contract
 * overloads defined here. String ids and dates from the API are parsed leniently: a value that
 * fails to parse becomes 0 or is left unset, and no exception is raised. No state is kept between
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using DorraVex.Core.Data.DTO;
using DorraVex.Core.Data.DTO.Cabinet;
using DorraVex.Core.Data.DTO.SearchResult.Commission;
using DorraVex.Core.Data.Entity.Cabinet;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Extensions;
using DorraVex.Core.Helpers;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Comission;

namespace DorraVex.Core.Data.Mappers
{
    public static class CabinetMapper
    {
        public static ClientEntity Map(this ClientDto dto)
        {
            var entity = new ClientEntity
            {
                Id = dto.Id,
                Name = dto.Name,
                Phone = dto.Phone,
                Email = dto.Email,
                DateAdd = dto.DateAdd,
                Comment = dto.Comment,
                Transaction = dto.Transaction,
                Sex = dto.Sex,
                FirstName = dto.FirstName,
                SecondName = dto.SecondName,
                LastName = dto.LastName
            };

            // Birthday is parsed only when the string is present; a null or empty string leaves
            // entity.Birthday at its default.
            if (!string.IsNullOrEmpty(dto.Birthday))
            {
                var birthday = DateTime.Now;
                // Only the exact form yyyy-MM-dd is accepted, so "1990-05-17" parses and
                // "17.05.1990" fails. On failure TryParseExact overwrites the DateTime.Now seed
                // with MinValue, but that value is never assigned, so Birthday stays unset.
                var isParsed = DateTime.TryParseExact(dto.Birthday, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out birthday);
                if (isParsed)
                {
                    entity.Birthday = birthday;
                }
            }

            return entity;
        }

        public static TransactionEntity Map(this TransactionDto dto) => new TransactionEntity
        {
            TransactionId = dto.TransactionId,
            Date = dto.Date,
            ClientId = dto.ClientId,
            ClientName = dto.ClientName,
            ClientPhone = dto.ClientPhone,
            Amount = dto.Amount,
        };

        /// <summary>
        /// The history DTO's CaseTitle is carried into BuildingTitle. This overload fills the
        /// client fields, while the BookingDto.Flat overload below fills the detailed flat fields
        /// instead.
        /// </summary>
        public static BookingEntity Map(this BookingHistoryDto dto) => new BookingEntity
        {
            ClientId = dto.ClientId,
            ClientName = dto.ClientName,
            ClientPhone = dto.ClientPhone,
            ObjectId = dto.ObjectId,
            FlatId = dto.FlatId,
            BuildingTitle = dto.CaseTitle,
            ObjectTitle = dto.ObjectTitle,
            FlatNumRooms = dto.FlatNumRooms,
            FlatStudio = dto.FlatStudio,
            FlatAreaAll = dto.FlatAreaAll,
            FlatTotalCost = dto.FlatTotalCost,
            Status = dto.Status,
            FlatCompletionType = dto.FlatCompletionType,
        };

        public static BookingEntity Map(this BookingDto.Flat flat)
        {
            // Entrance, floor and floor count arrive as strings. A null or non-integer value
            // becomes 0, because TryParse writes 0 on failure and its result is ignored.
            int.TryParse(flat.Entrance, out var entrance);
            int.TryParse(flat.Floor, out var floor);
            int.TryParse(flat.Floors, out var floors);

            var entity = new BookingEntity
            {
                ObjectId = flat.ObjectId,
                FlatId = flat.FlatId,
                BuildingTitle = flat.BuildingTitle,
                ObjectTitle = flat.ObjectTitle,
                FlatNumRooms = flat.FlatNumRooms,
                FlatStudio = flat.FlatStudio,
                FlatAreaAll = flat.FlatAreaAll,
                FlatTotalCost = flat.FlatTotalCost,
                FlatCompletionType = flat.FlatCompletionType,
                Developer = flat.Developer,
                Entrance = entrance,
                Floor = floor,
                Floors = floors,
                Number = flat.Number,
                Area = flat.Area,
                Id = flat.Id,
                ExtObjectId = flat.ExtObjectId,
                FlatAreaKitchen = flat.FlatAreaKitchen,
                FlatAreaHall = flat.FlatAreaHall,
                FlatAreaLiving = flat.FlatAreaLiving,
                CeilingHeight = flat.CeilingHeight,
                BuildingType = flat.BuildingType,
                Image = flat.Image,
                FloorImage = flat.FloorImage,
                DateCompletion = flat.DateCompletion,
                Status = flat.Status,
                StatusColor = flat.StatusColor,
                StatusId = flat.StatusId
            };

            // Only these three exact, case-sensitive strings set PropertyType, and "pantry" maps
            // to Storage. Any other value, including null, leaves PropertyType at its default.
            switch (flat.Type)
            {
                case "flat":
                    entity.PropertyType = PropertyType.Flat;
                    break;
                case "parking":
                    entity.PropertyType = PropertyType.Parking;
                    break;
                case "pantry":
                    entity.PropertyType = PropertyType.Storage;
                    break;
            }

            return entity;
        }

        /// <summary>
        /// Builds the search request from a filter entity. The period becomes a two-element string
        /// array [start, end] in dd.MM.yyyy with the time of day dropped, and a null period is sent
        /// as null.
        /// </summary>
        public static SearchApplicationsDto Map(this SearchApplicationsEntity entity)
        {
            var filterDto = new SearchApplicationsDto
            {
                Fio = entity.Fio,
                ClientIds = entity.ClientIds,
                Period = entity.Period.IsNotNull()
                    ? new[]
                      {
                          entity.Period.Start.Date.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture),
                          entity.Period.End.Date.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture)
                      }
                    : null,
                Sort = entity.Sort,
                Group = entity.Group,
            };

            // Each option pair becomes its own one-entry dictionary, so options {rooms: [1, 2],
            // type: [flat]} become an array of two dictionaries, not one. When the check fails,
            // Options keeps the DTO's initial value.
            if (entity.Options.IsNotNullNorEmpty())
            {
                filterDto.Options = entity.Options
                                          .Select(item => new Dictionary<string, string[]> {{item.Key, item.Value}})
                                          .ToArray();
            }

            return filterDto;
        }

        /// <summary>
        /// Flats and Contract go through the array and contract overloads in this class. Status and
        /// sub-status take the Status and StatusColor of the first list element only, and give null
        /// when the list is null or empty.
        /// </summary>
        public static DealEntity Map(this DealDto dto)
        {
            try
            {
                var result = new DealEntity
                             {
                                 Id = dto.Id,
                                 ClientId = dto.ClientId,
                                 ClientName = dto.ClientName,
                                 Flats = dto.Flats.Map(),
                                 Status = dto.Status?.FirstOrDefault()?.Status,
                                 StatusColor = dto.Status?.FirstOrDefault()?.StatusColor,
                                 SubStatus = dto.SubStatus?.FirstOrDefault()?.Status,
                                 SubStatusColor = dto.SubStatus?.FirstOrDefault()?.StatusColor,
                                 Stage = dto.Stage,
                                 Address = dto.Address,
                                 Contract = dto.Contract.Map(),
                                 Date = dto.Date,
                                 PayType = dto.PayType,
                                 Deposit = dto.Deposit,
                                 Act = dto.Act,
                                 Info = dto.Info,
                                 AppointmentStatus = dto.AppointmentStatus
                             };

                return result;
            }
            catch (Exception)
            {
                // Any exception while building the entity is swallowed here, and the caller gets a
                // blank DealEntity instead of an error.
                return new DealEntity();
            }
        }

        /// <summary>
        /// Unlike the DealDto overload, this one lets exceptions propagate. DateStart is copied
        /// into BookingFrom, and Status is passed through unchanged.
        /// </summary>
        public static DealFullEntity Map(this DealFullDto dto)
        {
            return new DealFullEntity
            {
                Id = dto.Id,
                ClientId = dto.ClientId,
                ClientName = dto.ClientName,
                ClientEmail = dto.ClientEmail,
                ClientPhone = dto.ClientPhone,
                Flats = dto.Flats.Map(),
                Stage = dto.Stage,
                Status = dto.Status,
                Date = dto.Date,
                BookingFrom = dto.DateStart,
                PayType = dto.PayType,
                Deposit = dto.Deposit,
                Act = dto.Act,
                AppointmentStatus = dto.AppointmentStatus,
                Info = dto.Info,
                Description = dto.Description,
                Managers = dto.Managers,
                BankApplications = dto.BankApplications,
                Contract = dto.Contract.Map(),
                Ecp = dto.Ecp,
                SigningDate = dto.SigningDate,
                SigningTime = dto.SigningTime,
                SigningType = dto.SigningType,
                SigningAddress = dto.SigningAddress,
                Documents = dto.Documents
            };
        }

        /// <summary>
        /// A null array yields null, not an empty array, and null elements come back as null
        /// through the single-item overload.
        /// </summary>
        public static FlatDealEntity[] Map(this FlatDealDto[]          flatDealDtos) =>
            flatDealDtos?.Select(flatDealDto => flatDealDto.Map())?.ToArray();

        public static FlatDealEntity Map(this FlatDealDto             flatDealDto)
        {
            if (flatDealDto == null)
            {
                return null;
            }

            var flatDealEntity = new FlatDealEntity
                                 {
                                     BuildingTitle = flatDealDto.BuildingTitle,
                                     FlatNumber = flatDealDto.FlatNumber,
                                     ObjectTitle = flatDealDto.ObjectTitle,
                                     Price = flatDealDto.Price
                                 };
            // Each id string is parsed separately; a null or non-integer value becomes 0. For
            // example, FlatId "1523" gives 1523 and "" gives 0.
            var flatId = 0;
            int.TryParse(flatDealDto.FlatId, out flatId);
            flatDealEntity.FlatId = flatId;

            var buildingId = 0;
            int.TryParse(flatDealDto.BuildingId, out buildingId);
            flatDealEntity.BuildingId = buildingId;

            var objectId = 0;
            int.TryParse(flatDealDto.ObjectId, out objectId);
            flatDealEntity.ObjectId = objectId;

            // The property type arrives as a description string and is resolved through
            // PropertyTypeExtension.FromDescription.
            var type = PropertyTypeExtension.FromDescription(flatDealDto.PropertyType);
            flatDealEntity.PropertyType = type;

            return flatDealEntity;
        }

        public static DealContractEntity Map(this DealContractDto contractDto)
        {
            // Appends a unit suffix only to a present value, so a missing amount stays null
            // instead of becoming a bare " ₽".
            string AddIfNotNull(string str, string toAdd)
            {
                if (str != null)
                {
                    return str + toAdd;
                }

                return null;
            }

            // Turns a tri-state flag into the localized yes or no string, and keeps null for an
            // unknown answer.
            string BoolToString(bool? nullable)
            {
                if (nullable == null)
                {
                    return null;
                }

                return nullable.Value ? AppStrings.Yes : AppStrings.No;
            }

            if (contractDto == null)
            {
                return null;
            }

            // Money amounts are formatted with N0 (no decimals) and the percent with F1 (one
            // decimal) through ToRuString. The suffixes are added afterwards, and a null source
            // value stays null through the chain.
            var amount        = contractDto.Amount?.ToRuString("N0");
            var prepaidAmount = contractDto.PrepaidAmount?.ToRuString("N0");
            var actAmount     = contractDto.ActAmount?.ToRuString("N0");
            var percent       = contractDto.Percent?.ToRuString("F1");

            return new DealContractEntity
            {
                Number = contractDto.Number,
                Type = contractDto.Type,
                Date = contractDto.Date,
                Time = contractDto.Time,
                Amount = AddIfNotNull(amount, " ₽"),

                PrepaidDate = contractDto.PrepaidDate,
                PrepaidAmount = AddIfNotNull(prepaidAmount, " ₽"),

                ActAmount = AddIfNotNull(actAmount, " ₽"),
                ActDate = contractDto.ActDate,
                Percent = AddIfNotNull(percent, "%"),
                Developer = contractDto.Developer,
                IsMilitaryMortgage = BoolToString(contractDto.IsMilitaryMortgage),
                UsingSubsidy = BoolToString(contractDto.UsingSubsidy)
            };
        }

           /// <summary>
           /// Flattens commission rows into view models grouped by Category, in the order each
           /// category first appears. A category with one row yields one view model with both flags
           /// true. A category with several rows yields a header titled with the category, taken
           /// from the row with the lowest SortOrder, then every row titled with its SubCategory
           /// and both flags false. For example, categories A (1 row) and B (3 rows) produce 1 + 1
           /// + 3 = 5 view models.
           /// </summary>
           public static IEnumerable<CommissionListItemViewModel>                 Map(this IEnumerable<CommissionListItemDto> dtoList)
        {
            var    vms = new List<CommissionListItemViewModel>();
            // A null or empty input returns an empty list, never null.
            if (dtoList.IsNullOrEmpty())
            {
                return vms;
            }
            var groupedDtoList = dtoList.GroupBy(item => item.Category);
            foreach (var group in groupedDtoList)
            {
                if (group.Count() == 1)
                {
                    var entity = group.FirstOrDefault();
                    var vm = new CommissionListItemViewModel(entity.DeveloperName, entity.Category, entity.Commission, entity.Info, true, true);
                    vms.Add(vm);
                    continue;
                }
                var items           = group.OrderBy(item => item.SortOrder);
                var category        = items.First();
                var categoryItemVm = new CommissionListItemViewModel(category.DeveloperName, group.Key, category.Commission, category.Info, true, false);
                vms.Add(categoryItemVm);
                // The lowest-SortOrder row supplies the header's developer, commission and info,
                // and it also appears again as a sub-item here.
                var subItemVms = items.Select(item => new CommissionListItemViewModel(item.DeveloperName, item.SubCategory, item.Commission, item.Info, false, false));
                vms.AddRange(subItemVms);
            }

            return vms;
        }
    }
}
