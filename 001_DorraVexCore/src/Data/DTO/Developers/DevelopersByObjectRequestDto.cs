/*
 * Request body that selects developers by an integer city id and an array of oid values. The two
 * fields are sent as city_id and oid.
 */
namespace DorraVex.Core.Data.DTO.Developers
{
    public class DevelopersByObjectRequestDto
    {
        [Newtonsoft.Json.JsonProperty("city_id")]
        public int CityId { get; set; }

        [Newtonsoft.Json.JsonProperty("oid")]
        public int[] Oid { get; set; }
    }
}
