/*
 * Backs the advantages page: Prepare copies the incoming list of strings into an observable Items
 * collection that the view binds to.
 */
using System.Collections.Generic;
using MvvmCross.ViewModels;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.SearchResults.Object
{
	public class AdvantagesViewModel : BasePageModel, IMvxViewModel<List<string>>
	{
		#region Fields

		MvxObservableCollection<string> items;

		#endregion

		#region Properties

		public override string Title => AppStrings.Advantages;

		public MvxObservableCollection<string> Items
		{
			get => items;
			set => SetProperty(ref items, value);
		}

		#endregion

		#region IMvxViewModel implementation

		public void Prepare(List<string> parameter)
		{
			// Builds a new collection from the parameter instead of wrapping it, so later changes
			// to the caller's list do not reach the page.
			Items = new MvxObservableCollection<string>(parameter);
		}

		#endregion
	}
}
