/*
 * Links an object id to an SVG file and to three corner positions (top-left, bottom-left and
 * top-right), each given as longitude and latitude.
 */
namespace DorraVex.Core.Data.Entity
{
    public class SvgEntity
    {
        public string ObjectId { get; set; }
        public string File { get; set; }
        public double TopLeftLon { get; set; }
        public double TopLeftLat { get; set; }
        public double BottomLeftLon { get; set; }
        public double BottomLeftLat { get; set; }
        public double TopRightLon { get; set; }
        public double TopRightLat { get; set; }
    }
}
