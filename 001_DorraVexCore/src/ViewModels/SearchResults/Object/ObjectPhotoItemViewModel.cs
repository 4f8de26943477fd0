/*
 * A photo tile for object pages, built either from a construction entry (title, all images, their
 * count and the first image as cover) or from one image URL with no count shown.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Extensions;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.SearchResults.Object
{
	public class ObjectPhotoItemViewModel : BasePageModel
	{
		public string Date { get; set; }

		public string Count { get; set; }

		public string ImageUrl { get; set; }

		public bool ShowCount { get; set; }

		public IEnumerable<string> Items;

		public ObjectPhotoItemViewModel(ConstructionEntity constructionEntity)
		{
			Date = constructionEntity.Title;
			Items = constructionEntity.Images;
			// Counts the images and stores the number as text, e.g. three images give "3".
			Count = constructionEntity.Images.Count().ToString();
			ImageUrl = constructionEntity.Images.FirstOrDefault();
			// An entry with no images gives "0", so the count is hidden and ImageUrl is null from
			// FirstOrDefault.
			ShowCount = Count.IsNotNullNorEmpty() && Count != "0";

			this.RaiseAllPropertiesChanged();
		}

		public ObjectPhotoItemViewModel(string imageUrl)
		{
			ImageUrl = imageUrl;
			ShowCount = false;
			this.RaiseAllPropertiesChanged();
		}
	}
}
