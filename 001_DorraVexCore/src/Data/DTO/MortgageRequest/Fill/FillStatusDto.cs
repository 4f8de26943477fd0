/*
 * Records form progress as one int per mortgage form section, plus All. The fields are bound to
 * JSON by property name without attributes.
 */
namespace DorraVex.Core.Data.DTO.MortgageRequest.Fill
{
    public class FillStatusDto
    {
        public int Experience { get; set; }

        public int Family { get; set; }

        public int Education { get; set; }

        public int Transport { get; set; }

        public int Estate { get; set; }

        public int Work { get; set; }

        public int Passport { get; set; }

        public int Personal { get; set; }

        public int Credit { get; set; }

        public int Documents { get; set; }

        /// <summary>
        /// All is read exactly as sent; nothing here derives it from the other counts.
        /// </summary>
        public int All { get; set; }
    }
}
