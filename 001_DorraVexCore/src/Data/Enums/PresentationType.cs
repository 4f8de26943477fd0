/*
 * Presentation formats whose Description attributes hold the short codes pdf and web.
 */
using System.ComponentModel;

namespace DorraVex.Core.Data.Enums
{
    public enum PresentationType
    {
        [Description("pdf")]
        PdfPresentation,
        [Description("web")]
        WebPresentation
    }
}
