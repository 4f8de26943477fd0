/*
 * Navigation argument types for building a presentation from selected flats, opening one
 * building's presentation URL, and producing a PDF presentation. In both flat-based types, the
 * flat list, client name and share-text flag are fixed at construction, while email and
 * presentation title can be set afterwards. The PDF variant also adds section ids.
 */
using DorraVex.Core.ViewModels.NavigationArgs.Complex;

namespace DorraVex.Core.ViewModels.NavigationArgs.Presentation
{
    public class PresentationMainInfoArgs
    {
        public ComplexFlatNavArgs[] FlatsInfo { get; }

        public bool AddAccompanyingTextToShare { get; }

        public string ClientName { get; }

        public string ClientEmail { get; set; }

        public string PresentationTitle { get; set; }

        public PresentationMainInfoArgs(ComplexFlatNavArgs[] flatsInfo, string clientName, bool addAccompanyingTextToShare)
        {
            FlatsInfo = flatsInfo;
            ClientName = clientName;
            AddAccompanyingTextToShare = addAccompanyingTextToShare;
        }
    }

    public class BuildingPresentationArgs
    {
        /// <summary>
        /// Only the building id and URL are fixed here. Title and SubTitle stay null until a caller
        /// sets them.
        /// </summary>
        public BuildingPresentationArgs(int buildingId, string presentationUrl)
        {
            BuildingId = buildingId;
            PresentationUrl = presentationUrl;
        }

        public string Title { get; set; }

        public string SubTitle { get; set; }

        public int BuildingId { get; }

        public string PresentationUrl { get; }
    }

    public class PdfPresentationArgs
    {
        public ComplexFlatNavArgs[] FlatsInfo { get; }

        /// <summary>
        /// Holds the caller's section id array itself, not a copy.
        /// </summary>
        public int[] SectionIds { get; }

        public string ClientName { get; }

        public bool AddAccompanyingTextToShare { get; }

        public string ClientEmail { get; set; }

        public string PresentationTitle { get; set; }

        public PdfPresentationArgs(ComplexFlatNavArgs[] flatsInfo, string clientName, bool addAccompanyingTextToShare, int[] sectionIds)
        {
            FlatsInfo = flatsInfo;
            ClientName = clientName;
            AddAccompanyingTextToShare = addAccompanyingTextToShare;
            SectionIds = sectionIds;
        }
    }
}
