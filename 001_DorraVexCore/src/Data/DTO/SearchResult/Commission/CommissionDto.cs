/*
 * Defines commission data read from JSON in three shapes: a per-object record with percent and
 * comment ranges and a start date, a record of concession type, percents and date, and
 * date-grouped lists of per-developer entries. The first two keep percents and dates as strings,
 * except CommissionDto.Date, which a custom converter turns into a DateTime. CommissionListItemDto
 * holds the commission as a double, and CommissionListItemDtoWithDate owns a list of those entries
 * under one date string.
 */
using System;
using Newtonsoft.Json;
using DorraVex.Core.Converters.Json;

namespace DorraVex.Core.Data.DTO.SearchResult.Commission
{
    public class CommissionDto
    {
        [JsonProperty("percent_from")]
        public string PercentFrom { get; set; }

        [JsonProperty("percent_to")]
        public string PercentTo { get; set; }

        [JsonProperty("comment_from")]
        public string CommentFrom { get; set; }

        [JsonProperty("comment_to")]
        public string CommentTo { get; set; }

        [JsonProperty("info")]
        public string Info { get; set; }

        [JsonProperty("object_id")]
        public string ObjectId { get; set; }

        [JsonProperty("object_name")]
        public string ObjectName { get; set; }

        [JsonProperty("developer_name")]
        public string DeveloperName { get; set; }

        [JsonProperty("developer_id")]
        public string DeveloperId { get; set; }

		/// <summary>
		/// The value comes from "date_from" and is parsed by ParseDateTimeConverter rather than by
		/// Newtonsoft's default date handling.
		/// </summary>
		[JsonProperty("date_from")]
		[JsonConverter(typeof(ParseDateTimeConverter))]
		public DateTime Date { get; set; }
    }

    public class CommissionKvDto
    {
        [JsonProperty("concessionType")]
        public string СoncessionType  { get; set; }
        
        [JsonProperty("percentFrom")]
        public string PercentFrom   { get; set; }

        [JsonProperty("percentTo")]
        public string PercentTo { get; set; }

        [JsonProperty("date")]
        public string Date { get; set; }
    }


    public class CommissionListItemDtoWithDate
    {
        [JsonProperty("date")]
        public string Date { get; set; }

        [JsonProperty("entries")]
        public System.Collections.Generic.List<CommissionListItemDto> Entries { get; set; }
    }

    public class CommissionListItemDto
    {
        /// <summary>
        /// The name of the developer. 
        /// </summary>
        [JsonProperty("developer")]
        public string DeveloperName { get; set; }

        [JsonProperty("category")]
        public string Category { get; set; }

        [JsonProperty("subCategory")]
        public string SubCategory { get; set; }

        /// <summary>
        /// The key spelling "comission" must stay exactly as written, because binding matches on
        /// that string.
        /// </summary>
        [JsonProperty("comission")]
        public double Commission { get; set; }

        /// <summary>
        /// Because the type is Object, Newtonsoft leaves the value as a JToken tree, which callers
        /// have to inspect themselves.
        /// </summary>
        [JsonProperty("comissionRegions")]
        public Object ComissionRegions { get; set; }

        [JsonProperty("comment")]
        public string Info { get; set; }

        [JsonProperty("sortOrder")]
        public int SortOrder { get; set; }

        /// <summary>
        /// The type is nullable, so a null or absent "developerId" stays null instead of becoming
        /// 0.
        /// </summary>
        [JsonProperty("developerId")]
        public int? DeveloperId { get; set; }
    }
}
