/*
 * Holds one pair of label and value strings; with no JsonProperty, JSON binds by the property
 * names.
 */
namespace DorraVex.Core.Data.DTO.SearchResult
{
    public sealed class NameValuePair
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
