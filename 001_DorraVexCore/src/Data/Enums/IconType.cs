/*
 * Icon identifiers, implicitly numbered 0 to 14 in declaration order, with Search first.
 */
namespace DorraVex.Core.Data.Enums
{
	public enum IconType
	{
		Search,
		SearchApartment,
		RecentViewed,
		Developers,
		SpecialOffers,
		Mortgage,
		Interaction,
		StudyCenter,
		Contacts,
		Hotline,
		VideoLessons,
		Idea,
		About,
		LcNear,
		TrainStory
	}
}
