/*
 * Shows an object's documents as a flat, expandable tree. Prepare stores the object id, building
 * type and subtitle, and Initialize then loads the documents. Only top-level documents are added
 * at first. Each row gets the full result plus expand, collapse and open callbacks. Expanding a
 * row inserts its children directly below it, and collapsing removes the deeper rows that follow
 * it, so row order and NestingIndex together encode the tree.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.DTO.SearchResult;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Managers.LifeComplexes;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.ViewModels.SearchResults.Object.Documents;

namespace DorraVex.Core.ViewModels.SearchResults.Object
{
	public class DocumentsViewModel : BasePageModel, IMvxViewModel<ObjectNavigationArgs>
	{
		#region Fields

		int _objectId;
		BuildingType _buildingType;

		#endregion

		#region Properties

		public override string Title => AppStrings.DocumentsPage;

		public MvxObservableCollection<DocumentItemViewModel> Items { get; }

		#endregion

		#region Constructor

		public DocumentsViewModel()
		{
			Items = new MvxObservableCollection<DocumentItemViewModel>();
		}

		#endregion

		#region IMvxViewModel implementation

		public void Prepare(ObjectNavigationArgs parameter)
		{
			_objectId = parameter.Id;
			_buildingType = parameter.BuildingType;
			Subtitle = parameter.Title;
		}

		#endregion

		#region BasePageModel overrides

		public override Task Initialize()
		{
			return LoadDataAsync();
		}

		public override async Task LoadDataAsync()
		{
			Loading = true;

			// The boolean passed to the manager is true only for commercial buildings.
			var result = await Mvx.IoCProvider.Resolve<ILifeComplexesManager>().GetObjectDocumentsNative(_objectId, _buildingType == BuildingType.Commercial);

			// On a null or empty result, Items keeps whatever it held before.
			if (result.IsNullOrEmpty())
			{
				Loading = false;
				return;
			}

			// Rows with ParentId 0 are roots. They start at nesting 0, and every row gets the
			// whole result so it can find its own children.
			var items = result
				.Where(item => item.ParentId == 0)
				.Select(item => new DocumentItemViewModel(item, string.Empty, string.Empty, 0, result, ShowSectionDetailsAsyncMethod, HideSectionDetailsAsyncMethod, OpenFileAsyncMethod));

			Items.Clear();

			Items.AddRange(items);

			Loading = false;
		}

		#endregion

		#region Delegates

		public delegate Task ShowSectionDetailsAsync(List<DocumentItemViewModel> childrens, DocumentItemViewModel parent);

		public delegate Task HideSectionDetailsAsync(List<DocumentItemViewModel> childrens, DocumentItemViewModel parent);

		public delegate Task OpenFileAsync(string url, string title, string buildingTitle);

		#endregion

		#region Delegates methods

		/// <summary>
		/// Inserts children in order right after the parent. With the parent at index 3 and
		/// children A and B, they land at 4 and 5. A child that is still expanded has its click
		/// command run first.
		/// </summary>
		async Task ShowSectionDetailsAsyncMethod(List<DocumentItemViewModel> childrens, DocumentItemViewModel parent)
		{
			var index = Items.IndexOf(parent);

			foreach (var child in childrens)
			{
				index++;

				if (child.IsExpanded)
				{
					child.ClickCommand.Execute(null);
				}

				Items.Insert(index, child);
			}
		}

		/// <summary>
		/// Keeps removing the row right after the parent while it is nested deeper than the parent,
		/// so grandchildren go too. With the parent at 2 (nesting 0) and rows 3 and 4 at nesting 1
		/// and 2, both rows go and the loop stops at the next nesting-0 row.
		/// </summary>
		async Task HideSectionDetailsAsyncMethod(List<DocumentItemViewModel> childrens, DocumentItemViewModel parent)
		{
			var index = Items.IndexOf(parent);

			index++;

			for (int i = index, end = Items.Count(); i < end; i++)
			{
				if (Items[index].NestingIndex <= parent.NestingIndex) break;

				// Remove
				Items.RemoveAt(index);
			}
		}

		async Task OpenFileAsyncMethod(string url, string title, string buildingTitle)
		{
			// The document subtitle joins the page subtitle and the building title, separated by a
			// comma.
			await NavigateTo<Documents.OpenDocumentViewModel, DocumentNavigationArgs>(new DocumentNavigationArgs(title, url, false, 1f, $"{Subtitle}, {buildingTitle}"));
		}

		#endregion
	}
}
