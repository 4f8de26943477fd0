/*
 * Room-count values, each with a Description key. For example, TwoRooms has flat_room_2, and
 * MoreThanFourRooms has flat_room_4p rather than a number.
 */
using System.ComponentModel;

namespace DorraVex.Core.Data.Enums
{
    public enum RoomCounter
    {
        [Description("flat_studio")]
        Studio,
        [Description("flat_room_1")]
        OneRoom,
        [Description("flat_room_2")]
        TwoRooms,
        [Description("flat_room_3")]
        ThreeRooms,
        [Description("flat_room_4")]
        FourRooms,
        [Description("flat_room_4p")]
        MoreThanFourRooms
    }
}
