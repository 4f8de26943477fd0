/*
 * Converts a nested booking-regulations DTO into an entity tree with three levels. Each key of
 * dto.List becomes a head's Header, and each key of its inner dictionary becomes a sub-head's
 * SubHeader. Each list item becomes an info entity with Value, Description and Title, and the
 * Important flag is copied to the root. Order follows dictionary enumeration.
 */
using System.Collections.Generic;
using System.Linq;
using DorraVex.Core.Data.DTO.Developers;
using DorraVex.Core.Data.Entity.Developers;

namespace DorraVex.Core.Data.Mappers
{
	public static class BookingRegulationsMapper
	{
		public static BookingRegulationsEntity Map(this BookingRegulationsDto dto)
		{
			var brEntity = new BookingRegulationsEntity();
			brEntity.Important = dto.Important;

			var heads = GetBookingRegulationHeadEntities(dto);
			brEntity.Heads.AddRange(heads);

			return brEntity;
		}

		private static List<BookingRegulationHeadEntity> GetBookingRegulationHeadEntities(BookingRegulationsDto dto)
		{
			var bookingRegulationHeads = new List<BookingRegulationHeadEntity>();
			// A null List, or a null inner dictionary or list further down, throws, since foreach
			// and Select do not accept null.
			foreach (var headDto in dto.List)
			{
				var headEntity = new BookingRegulationHeadEntity();
				headEntity.Header = headDto.Key;
				
				var subHeads = GetBookingRegulationSubHeadEntities(headDto.Value);
				headEntity.SubHeads.AddRange(subHeads);

				bookingRegulationHeads.Add(headEntity);
			}

			return bookingRegulationHeads;
		}

		private static List<BookingRegulationSubHeadEntity> GetBookingRegulationSubHeadEntities(
			Dictionary<string, List<BookingRegulationDto>> subHeadsDto)
		{
			var bookingRegulationSubHeads = new List<BookingRegulationSubHeadEntity>();
			foreach (var subHeadDto in subHeadsDto)
			{
				var bookingRegulationSubHead = new BookingRegulationSubHeadEntity();
				bookingRegulationSubHead.SubHeader = subHeadDto.Key;

				var subHeadItems = GetBookingRegulationItemEntities(subHeadDto.Value);
				bookingRegulationSubHead.BookingRegulationInfoes.AddRange(subHeadItems);

				bookingRegulationSubHeads.Add(bookingRegulationSubHead);
			}

			return bookingRegulationSubHeads;
		}

		private static IEnumerable<BookingRegulationInfoEntity> GetBookingRegulationItemEntities(IEnumerable<BookingRegulationDto> bookingRegulationDto)
		{
			// Select is lazy, but AddRange in the caller enumerates it at once, so the entities
			// exist before the sub-head is added.
			return bookingRegulationDto.Select(brdto => new BookingRegulationInfoEntity
				{
					Value = brdto.Value,
					Description = brdto.Description,
					Title = brdto.Title
				});
		}
	}
}
