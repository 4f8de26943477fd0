/*
 * Backs one parking place row inside a group. It holds the formatted prices, square and position
 * index, plus a click command that passes this item to the owner-supplied ItemSelectedCommand.
 * Expand and Hide have empty bodies here. Count reads the public Items list, which has to be
 * assigned before Count is read.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Extensions;

namespace DorraVex.Core.ViewModels.SearchResults.Search.Parkings
{
	public class ParkingItemViewModel : MvxViewModel, IParkingItem
	{
		public List<CarPlaceItemViewModel> Items;
		public string TitleItem;
		public string CarLift;

		public ParkingItemViewModel(string price, string priceBase, string square, string titleItem, int index)
		{
			// Both prices go through ToCostString, while square is stored exactly as given.
			Price = price.ToCostString();
			PriceBase = priceBase.ToCostString();
			Square = square;
			TitleItem = titleItem;
			Index = index;
		}

		public int Count => Items.Count;

		public string Square { get; set; }

		public string Price { get; set; }

		public string PriceBase { get; set; }

		public int Index { get; }

		public ParkingViewModel.ItemClickAsync ItemSelectedCommand { get; set; }

		private bool isExpanded = false;

		public bool IsExpanded
		{
			get => isExpanded;
			set => SetProperty(ref isExpanded, value);
		}

		public void Expand()
		{
		}


		public void Hide()
		{
		}

		private ICommand _placeClickCommand;

		/// <summary>
		/// ItemSelectedCommand is read when the command runs, not when it is created, so the owner
		/// may assign it after the first access.
		/// </summary>
		public ICommand PlaceClickCommand =>
			_placeClickCommand ?? (_placeClickCommand = new MvxCommand(() => ItemSelectedCommand(this)));
	}
}
