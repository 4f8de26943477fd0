namespace DorraVex.Core.Data.Entity.Map
{
    /// <summary>
    /// Point on the map in degrees.
    /// </summary>
    public class CoordinatesEntity
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
