using System.Collections.Generic;

namespace DorraVex.Core.Data.DTO.Cabinet
{
    /// <summary>
    /// Dto класс списка избранных объектов
    /// </summary>
    public sealed class BasketDto
    {
        /// <summary>
        /// The favourites list reuses the booking shape, flats included.
        /// </summary>
        public List<BookingDto> Basket { get; set; }
    }
}
