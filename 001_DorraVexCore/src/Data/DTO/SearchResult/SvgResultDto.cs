/*
 * Reads an XML list rather than JSON: the "objects" root holds repeated "object" elements, and
 * each gives an object id, a file name and three corner points as longitude and latitude doubles.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    public class SvgResultDto
    {
        [XmlElement("object_id")]
        public string ObjectId { get; set; }

        [XmlElement("file")]
        public string File { get; set; }

        [XmlElement("tl_lng")]
        public double TopLeftLon { get; set; }

        [XmlElement("tl_lat")]
        public double TopLeftLat { get; set; }

        [XmlElement("bl_lng")]
        public double BottomLeftLon { get; set; }

        [XmlElement("bl_lat")]
        public double BottomLeftLat { get; set; }

        [XmlElement("tr_lng")]
        public double TopRightLon { get; set; }

        [XmlElement("tr_lat")]
        public double TopRightLat { get; set; }
    }

    [XmlRoot("objects")]
    public class SvgResulstDto
    {
        /// <summary>
        /// XmlSerializer turns each repeated "object" element into one list entry, with no wrapping
        /// element between them.
        /// </summary>
        [XmlElement("object")]
        public List<SvgResultDto> Objects { get; set; }
    }
}
