/*
 * Pairs an error part with a regions result in one reply.
 */
namespace DorraVex.Core.Data.DTO.Regions
{
    public class RegionsResponseDto
    {
        public ErrorDto Error { get; set; }
        public RegionsDtoResult Result { get; set; }
    }
}
