/*
 * Search result modes, each with a result_ Description key. For example, Map has result_map and
 * ListSimple has result_list_simple.
 */
using System.ComponentModel;

namespace DorraVex.Core.Data.Enums
{
    public enum SearchType
    {
        [Description("result_list")]
        List,
        [Description("result_map")]
        Map,
        [Description("result_entrance")]
        Entrance,
        [Description("result_flats")]
        Flats,
        [Description("result_list_simple")]
        ListSimple,
        [Description("result_count")]
        Count
    }
}
