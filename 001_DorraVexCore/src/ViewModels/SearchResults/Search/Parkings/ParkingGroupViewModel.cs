/*
 * Backs a collapsible group header in the parking list. The header command flips IsExpanded and
 * passes this group to the owner-supplied Show or Hide delegate, and the owner adds or removes the
 * group's Items in its flat list. Both delegates must be assigned before the header is tapped,
 * because Expand invokes them without a null check. CountTitle is built from Count, which is set
 * on its own, not from Items.
 */
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Helpers;

namespace DorraVex.Core.ViewModels.SearchResults.Search.Parkings
{
	public class ParkingGroupViewModel : MvxViewModel, IParkingItem
	{
		public MvxObservableCollection<ParkingItemViewModel> Items { get; set; }

		public string TitleItem { get; set; }

		public string CountTitle => PropertyEndingsTitleHelper.GetPlaceForm(Count);

		public int Count { get; set; }

		private bool isExpanded = false;

		public bool IsExpanded
		{
			get => isExpanded;
			set => SetProperty(ref isExpanded, value);
		}

		private ICommand _headerClickCommand;

		/// <summary>
		/// Created on first read and cached, so every binding gets the same command instance.
		/// </summary>
		public ICommand HeaderClickCommand => _headerClickCommand ?? (_headerClickCommand = new MvxCommand(Expand));

		public ParkingViewModel.ShowSectionDetailsAsync ShowSectionDetailsCommand { get; set; }

		public ParkingViewModel.HideSectionDetailsAsync HideSectionDetailsCommand { get; set; }

		/// <summary>
		/// The items are copied into a new observable collection. Count is stored as passed in and
		/// is not computed from the items.
		/// </summary>
		public ParkingGroupViewModel(string titleItem, int count, System.Collections.Generic.IEnumerable<ParkingItemViewModel> items)
		{
			TitleItem = titleItem;
			Count = count;
			Items = new MvxObservableCollection<ParkingItemViewModel>(items);
		}

		public void Expand()
		{
			// The toggle runs before the branch so the delegate matches the new state: false to
			// true shows, true to false hides.
			IsExpanded = !IsExpanded;
			if (IsExpanded)
			{
				ShowSectionDetailsCommand.Invoke(this);
			}
			else
			{
				HideSectionDetailsCommand.Invoke(this);
			}
		}

		public void Hide()
		{
		}
	}
}
