/*
 * Represents one dated construction entry with its photos. The constructor maps the entity's title
 * and image URLs into bindable items, and the select command opens the photo viewer over all of
 * the entry's photos, starting at the chosen one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.SearchResults.Object
{
	public sealed class ConstructionItemViewModel : BasePageModel
	{
		#region Fields

		IEnumerable<ConstructionItemImageViewModel> items;

		#endregion

		#region Properties

		public string Date { get; set; }

		public IEnumerable<ConstructionItemImageViewModel> Items
		{
			get => items;
			set => SetProperty(ref items, value);
		}

		#endregion

		#region Commands

		public IMvxAsyncCommand<ConstructionItemImageViewModel> SelectItemCommand { get; }

		#endregion

		#region Constructor

		public ConstructionItemViewModel(ConstructionEntity constructionEntity)
		{
			Date = constructionEntity.Title;

			// The Select is deferred, so each enumeration of Items builds new image objects;
			// selection therefore matches photos by URL rather than by object identity.
			Items = constructionEntity.Images.Select(x => new ConstructionItemImageViewModel
			{
				ImageUrl = x
			});

			SelectItemCommand = new MvxAsyncCommand<ConstructionItemImageViewModel>(ItemSelectedAsync);
		}

		#endregion

		#region Methods

		async Task ItemSelectedAsync(ConstructionItemImageViewModel item)
		{
			// IndexOf returns the first matching URL, so with duplicate URLs the viewer opens at
			// the earliest copy.
			var photoUrls = Items.ToList().Select(photoItem => photoItem.ImageUrl).ToList();

			var vm = new NavigationArgs.Photos.PhotoDetailsNavigationArgs(photoUrls.IndexOf(item.ImageUrl), false, false, null, null, null, Data.Enums.PropertyType.Flat, photoUrls.ToArray());

			await NavigateTo<Photos.PhotoDetailsViewModel, NavigationArgs.Photos.PhotoDetailsNavigationArgs>(vm);
		}

		#endregion
	}
}
