using System.Linq;

using DorraVex.Core.Data.DTO.SearchResult;
using DorraVex.Core.Data.Entity.Complex;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.SearchResults.Object;

namespace DorraVex.Core.Data.Mappers
{
    public static class ComplexInfoMapper
    {
        public static ComplexInfoEntity Map(this ComplexInfoDto dto)
        {
            var entity = new ComplexInfoEntity
            {
                Id = dto.Id,
                BuildingId = dto.BuildingId,
                ObjectId = dto.ObjectId,
                Address = dto.Address,
                Area = dto.Area,
                AreaAll = dto.AreaAll,
                AreaHall = dto.AreaHall,
                AreaLiving = dto.AreaLiving,
                AreaKitchen = dto.AreaKitchen,
                Entrance = dto.Entrance,
                Floor = dto.Floor,
                TotalFloors = dto.TotalFloors,
                TotalCost = dto.TotalCost,
                TotalCostBase = dto.TotalCostBase,
                BuildingTitle = dto.BuildingTitle,
                Commision = dto.Commision,
                HasCommission = dto.HasCommission,
                HasFinishAdditionalOrder = dto.HasFinishAdditionalOrder,
                CeilingHeight = dto.CeilingHeight,
                Balcony = dto.Balcony,
                Finished = dto.Finished,
                Osi = dto.Osi,
                Image = dto.Image,
                Images = dto.Images,
                FloorImage = dto.FloorImage,
                ViewWindow = dto.ViewWindow,
                Subway = dto.Subway,
                Latitude = dto.Latitude.ToDouble(),
                Longitude = dto.Longitude.ToDouble(),
                Number = dto.Number,
                ObjectTitle = dto.ObjectTitle,
                IsAvailableOnlineBooking = dto.IsAvailableOnlineBooking,
                StatusId = dto.StatusId,
                Status = dto.Status,
                StatusColorRgb = dto.StatusColorRgb,
                CompletionType = dto.CompletionType,
                ParkingType = dto.ParkingType,
            };
            // CarLift becomes literal Russian text. It is "Нет" when the flag is false; otherwise
            // it is "Да, " followed by the price from ToCostString, placed with the ruble symbol
            // into AppStrings.TotalCostFormat. CarLiftPrice is read only when the flag is true.
            entity.CarLift = dto.CarLift ? $"Да, {string.Format(AppStrings.TotalCostFormat, dto.CarLiftPrice.ToCostString(), Common.Constants.RubleSymbol)}" : "Нет";
            entity.RoomType = dto.RoomType;
            entity.Developer = dto.Developer;
            entity.BuildingPresentationUrl = dto.BuildingPresentationUrl;
            entity.CommercialBuildingPresentationUrl = dto.CommercialPresentationUrl;
            entity.CeilingHeightFrom = dto.CeilingHeightFrom;
            entity.CeilingHeightTo = dto.CeilingHeightTo;
            entity.Advantages = dto.Advantages;
            
            // The null-conditional keeps a missing advantages list as null instead of an empty
            // array. Each element's id and title feed the view model constructor.
            entity.AdvantagesFlat = dto.AdvantagesFlat?.Select(advantage => new AdvantageFlatViewModel(advantage.id, advantage.title)).ToArray();

            entity.DateKeys = dto.DateKeys;
            entity.DateKeysInfo = dto.DateKeysInfo;

            // Mortgage offers follow the same rule: a null list stays null, and each offer is
            // converted by its own Map overload.
            entity.TopMortgageOffers = dto.TopMortgageOffers?.Select(mortgageOffer => mortgageOffer.Map()).ToArray();

            return entity;
        }
    }
}
