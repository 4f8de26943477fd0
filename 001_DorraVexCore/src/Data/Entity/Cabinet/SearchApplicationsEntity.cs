using System.Collections.Generic;

namespace DorraVex.Core.Data.Entity.Cabinet
{
    /// <summary>
    /// Filter and sort of the deals search, as the deals screen builds it.
    /// </summary>
    public class SearchApplicationsEntity
    {
        public string Fio { get; set; }
        public int[] ClientIds { get; set; }
        /// <summary>
        /// Null means no period restriction.
        /// </summary>
        public DateTimeRange Period { get; set; }
        /// <summary>
        /// Field name and direction, e.g. {"date", "desc"}.
        /// </summary>
        public string[] Sort { get; set; }
        /// <summary>
        /// What the server groups the deals by, e.g. "client".
        /// </summary>
        public string Group { get; set; }
        /// <summary>
        /// Chosen values under each option name (deposit, pay type, stage).
        /// </summary>
        public Dictionary<string, string[]> Options { get; set; }
    }
}
