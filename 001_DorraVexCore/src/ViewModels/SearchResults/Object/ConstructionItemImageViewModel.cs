/*
 * Holds the image URL for one photo inside a construction entry.
 */
namespace DorraVex.Core.ViewModels.SearchResults.Object
{
	public sealed class ConstructionItemImageViewModel
	{
		public string ImageUrl { get; set; }
	}
}
