/*
 * Three complex views, each carrying a display caption in its Description attribute.
 */
using System.ComponentModel;

namespace DorraVex.Core.Data.Enums
{
    public enum ComplexesViewType
    {
        [Description("Список")] List,
        [Description("Шахматка")] Grid,
        [Description("Планировки")] Planning
    }
}
