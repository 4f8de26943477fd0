/*
 * Loads the memo tree and shows it as two flat lists, banks and sections, built from the first and
 * second groups the interaction manager returns. Expanding a node inserts its children right after
 * it in whichever list holds it. Collapsing removes the same number of entries that follow it, so
 * the list stays flat while looking nested. File nodes open by downloading the file and navigating
 * to the document viewer.
 */
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Managers.Interaction;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.ViewModels.SearchResults.Object.Documents;
using DorraVex.Core.Extensions;
using System.Collections.Generic;

namespace DorraVex.Core.ViewModels.MortgageSection.Memos
{
	public class MemosViewModel : BasePageModel
	{
		readonly IInteractionManager _interactionManager;

	    /// <summary>
	    /// Every MemoItemViewModel receives these callbacks, which lets items edit this page's
	    /// lists without holding a reference to the page.
	    /// </summary>
	    public delegate void ShowSectionDetailsAsync(List<MemoItemViewModel> childrens, MemoItemViewModel parent, bool isBank);
		public delegate void HideSectionDetailsAsync(List<MemoItemViewModel> childrens, MemoItemViewModel parent, bool isBank);
		public delegate Task OpenFileAsync(string url, string bearerToken, string title);

		public override string Title => AppStrings.MemosPage;
		public MvxObservableCollection<MemoItemViewModel> Banks { get; }
		public MvxObservableCollection<MemoItemViewModel> Sections { get; }

		public MemosViewModel(IInteractionManager interactionManager)
		{
			Banks = new MvxObservableCollection<MemoItemViewModel>();
			Sections = new MvxObservableCollection<MemoItemViewModel>();
			_interactionManager = interactionManager;
		}

		public override Task Initialize()
		{
			return LoadDataAsync();
		}

		public async override Task LoadDataAsync()
		{
			Loading = true;
			var res = await _interactionManager.GetMemosList();
			// Group 0 fills Banks and group 1 fills Sections. A null or empty result leaves both
			// lists empty.
			if (res.IsNotNullNorEmpty())
			{
				if (res[0].IsNotNullNorEmpty())
				{
					Banks.AddRange(res[0].Select(item => new MemoItemViewModel(item, ShowSectionDetailsAsyncMethod, HideSectionDetailsAsyncMethod, OpenFileAsyncMethod)));
				}
				if (res[1].IsNotNullNorEmpty())
				{
					Sections.AddRange(res[1].Select(item => new MemoItemViewModel(item, ShowSectionDetailsAsyncMethod, HideSectionDetailsAsyncMethod, OpenFileAsyncMethod)));
				}

			}
			Loading = false;
		}

		private void ShowSectionDetailsAsyncMethod(List<MemoItemViewModel> childrens, MemoItemViewModel parent, bool isBank)
		{
			// The flat list that contains the parent is the one edited, so children always land in
			// the list that holds their parent.
			var viewModel = Banks.Contains(parent) ? Banks : Sections;
			var parentIndex = viewModel.IndexOf(parent);
			foreach (var child in childrens)
			{
				// Incrementing before each insert keeps the children in order. With the parent at
				// index 3 and children A and B, A goes to 4 and B to 5.
				parentIndex++;
				viewModel.Insert(parentIndex, child);
			}
		} 
		private void HideSectionDetailsAsyncMethod(List<MemoItemViewModel> childrens, MemoItemViewModel parent, bool isBank)
		{
			var viewModel = Banks.Contains(parent) ? Banks : Sections;
			var parentIndex = viewModel.IndexOf(parent);

			parentIndex++;
			for (int i = 0; i < childrens.Count(); i++)
			{
				// Removing at a fixed index shifts the next entry into that slot. With the parent
				// at 3 and two children, index 4 is removed twice.
				viewModel.RemoveAt(parentIndex);
			}
		}


		private async Task OpenFileAsyncMethod(string url, string bearerToken, string title)
		{
			var fileName = await Mvx.IoCProvider.Resolve<IInteractionManager>()
				.DownloadFileWithToken(url, bearerToken);

			// The extension keeps its dot: "files/doc.PDF" gives ".PDF", which is then lowered to
			// ".pdf" and appended to the title to form the viewer's file name.
			var fileExtention = fileName.Substring(fileName.LastIndexOf('.'), fileName.Length - fileName.LastIndexOf('.'));
			fileExtention = fileExtention.ToLower();

			await NavigateTo<OpenDocumentViewModel,
					DocumentNavigationArgs>(new DocumentNavigationArgs(
					title + fileExtention, fileName));

		}
	}
}
