namespace DorraVex.Core.Data.DTO.Cities
{
    /// <summary>
    /// Dto class of the metro details
    /// </summary>
    public class MetroDto
    {
        /// <summary>
        /// Bound by name only, with no JsonProperty mapping.
        /// </summary>
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
