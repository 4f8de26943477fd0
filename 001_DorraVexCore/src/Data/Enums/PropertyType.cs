/*
 * Property kinds with Description codes. Storage carries the code pantry, not storage.
 */
using System.ComponentModel;

namespace DorraVex.Core.Data.Enums
{
    public enum PropertyType
    {
        [Description("flat")]
        Flat,
        [Description("parking")]
        Parking,
        [Description("pantry")]
        Storage,
    }
}
