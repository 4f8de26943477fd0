/*
 * Holds the data for one residential object: its identity, descriptive text, media, coordinates,
 * minimum cost, buildings, construction-progress entries and top mortgage offers. Every member is
 * a settable auto-property with no logic, so each collection stays null until it is assigned.
 */
using System.Collections.Generic;
using DorraVex.Core.Data.DTO.SearchResult;

namespace DorraVex.Core.Data.Entity
{
    public sealed class ObjectEntity
    {
        public int Id { get; set; }
        public int BuildingId { get; set; }
        public string DevHeader { get; set; }
        public string Title { get; set; }
        public string AreaName { get; set; }
        public string Address { get; set; }
        public string SubwayStationName { get; set; }
        /// <summary>
        /// Count is held as text, not as a number.
        /// </summary>
        public string Count { get; set; }
        public string CompletionType { get; set; }
        public string TechnicalDescription { get; set; }
        /// <summary>
        /// Name/value form of the technical description, kept alongside the plain
        /// TechnicalDescription string.
        /// </summary>
        public List<NameValuePair> TechnicalDescriptionArr { get; set; }
        public Dictionary<string, string> Presentations { get; set; }
        public bool HasPanoramas { get; set; }
        public string Panoramas { get; set; }
        public bool HasFinished { get; set; }
        public List<string> Photos { get; set; }
        public bool HasWebCamera { get; set; }
        public bool HasConstructionProgress { get; set; }

        public List<BuildingEntity> Buildings { get; set; }
        public List<ConstructionEntity> Constructions { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double CostMin { get; set; }
        public List<string> Advantages { get; set; }
        public MortgageShortInfoEntity[] TopMortgageOffers { get; set; }
    }

    /// <summary>
    /// One construction-progress entry: a title, a date kept as text and a list of images.
    /// </summary>
    public sealed class ConstructionEntity
    {
        public string Title { get; set; }
        public string Date { get; set; }
        public List<string> Images { get; set; }
    }
}
