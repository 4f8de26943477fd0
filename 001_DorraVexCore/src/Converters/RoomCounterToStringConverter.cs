/*
 * Maps each RoomCounter value to a short text label, through one shared instance created on first
 * use of Instance whose base gets the static Convert.
 */
using DorraVex.Core.Data.Enums;
using System;

namespace DorraVex.Core.Converters
{
    public class RoomCounterToStringConverter : BaseValueConverter<RoomCounter, string>
    {
        private static RoomCounterToStringConverter instance;

        private RoomCounterToStringConverter() : base(Convert) { }
        public static RoomCounterToStringConverter Instance => instance ?? (instance = new RoomCounterToStringConverter());

        public static string Convert(RoomCounter value)
        {
            switch (value)
            {
                case RoomCounter.Studio:
                    // Studio is the only case labelled with a letter instead of a digit.
                    return "С";

                case RoomCounter.OneRoom:
                    return "1";

                case RoomCounter.TwoRooms:
                    return "2";

                case RoomCounter.ThreeRooms:
                    return "3";

                case RoomCounter.FourRooms:
                    return "4";

                case RoomCounter.MoreThanFourRooms:
                    // Every count above four rooms shares the single label "4+".
                    return "4+";
            }
            // A value with no case above, such as a cast (RoomCounter)9, falls through to its
            // underlying number and yields "9".
            return $"{(int)value}";
        }
    }
}
