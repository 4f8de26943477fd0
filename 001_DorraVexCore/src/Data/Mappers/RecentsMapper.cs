/*
 * Builds a RecentFlatEntity from a RecentFlatDto by copying building, object, layout, price,
 * completion, image and status fields one to one. MortgageRequestMapper calls this Map directly as
 * a static method to fill the flat of a reservation response, so a null flat there throws
 * NullReferenceException as soon as dto.Id is read.
 */
using DorraVex.Core.Data.DTO.Recents;
using DorraVex.Core.Data.Entity.Recents;

namespace DorraVex.Core.Data.Mappers
{
    public static class RecentsMapper
    {
        public static RecentFlatEntity Map(this RecentFlatDto dto)
        {
            return new RecentFlatEntity
            {
                Id = dto.Id,
                BuildingId = dto.BuildingId,
                BuildingTitle = dto.BuildingTitle,
                ObjectId = dto.Id,
                ObjectTitle = dto.ObjectTitle,
                DevHeader = dto.DevHeader,
                Entrance = dto.Entrance,
                Floor = dto.Floor,
                Floors = dto.Floors,
                IsStudio = dto.IsStudio,
                NumRooms = dto.NumRooms,
                Number = dto.Number,
                TotalCost = dto.TotalCost,
                TotalCostBase = dto.TotalCostBase,
                AreaAll = dto.AreaAll,
                DateCompletion = dto.DateCompletion,
                CompletionType = dto.CompletionType,
                Image = dto.Image,
                FloorImage = dto.FloorImage,
                StatusId = dto.StatusId,
                StatusColor = dto.StatusColor,
                Status = dto.Status
            };
        }
    }
}
