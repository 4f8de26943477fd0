namespace DorraVex.Core.Data.DTO.Cities
{
    /// <summary>
    /// Dto class of the city details response
    /// </summary>
    public class CityDto
    {
        /// <summary>
        /// Coordinates are non-nullable doubles; a missing value reads as 0, not as absent.
        /// </summary>
        public int Id { get; set; }

        public string Name { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}
