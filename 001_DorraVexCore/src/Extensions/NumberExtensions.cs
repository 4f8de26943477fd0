using System;
using DorraVex.Core.Common;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Helpers;

namespace DorraVex.Core.Extensions
{
    public static class NumberExtensions
    {
        private const int Million = 1000000;

        /// <summary>
        /// Whole roubles grouped by thousands in Russian style: 5400000 gives "5 400 000" (the
        /// group separator is a non-breaking space).
        /// </summary>
        public static string ToCostString(this int cost) => cost.ToRuString(CultureHelper.NumberFormatWithoutDecimal);

        /// <summary>
        /// Rounded to whole roubles, as the int overload: 5399999.6 gives "5 400 000".
        /// </summary>
        public static string ToCostString(this double cost) => cost.ToRuString(CultureHelper.NumberFormatWithoutDecimal);

        /// <summary>
        /// Millions with at most one decimal and a comma, for "от 5,4 млн": 5400000 gives "5,4",
        /// 12000000 gives "12".
        /// </summary>
        public static string ToCostMlnString(this double cost) => (cost / Million).ToRuString("#,##0.#");

        /// <summary>
        /// The exact amount: grouped roubles with kopecks only when there are any, so 35412.57
        /// gives "35 412,57" and 5500000 gives "5 500 000". ParseCostInt reads it back.
        /// </summary>
        public static string ToFullCostString(this double cost) => cost.ToRuString("#,##0.##");

        /// <summary>
        /// ToFullCostString followed by the rouble sign: "4 320 000 ₽".
        /// </summary>
        public static string ToFullCostWithRubleString(this double cost) => $"{cost.ToFullCostString()} {Constants.RubleSymbol}";

        /// <summary>
        /// The server's status id back to a StatusType (the reverse of ToIntId: 1 is Prodana, 8
        /// Packet, the others their position in StatusType); an unknown id gives None.
        /// </summary>
        public static StatusType ToStatusType(this int statusId)
        {
            switch (statusId)
            {
                case 0:
                    return StatusType.Active;
                case 1:
                    return StatusType.Prodana;
                case 2:
                    return StatusType.Pereustupka;
                case 3:
                    return StatusType.Aktsiya;
                case 4:
                    return StatusType.UstupkaInvestora;
                case 5:
                    return StatusType.UstupkaUrlitsa;
                case 6:
                    return StatusType.Tochka;
                case 7:
                    return StatusType.Bron;
                case 8:
                    return StatusType.Packet;
                case 9:
                    return StatusType.Vzaloge;
                default:
                    return StatusType.None;
            }
        }
    }
}
