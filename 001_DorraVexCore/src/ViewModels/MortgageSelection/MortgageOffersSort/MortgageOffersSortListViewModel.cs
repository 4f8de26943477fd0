/*
 * Sort-option picker that returns a MortgageOffersSortEntity to its caller. The current sort
 * passed to Prepare becomes the preselected item. The page lists every option the entity can
 * create and marks the one that matches. Closing returns the chosen entity, or null on reset.
 */
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.Entity.MortgageSelection;
using DorraVex.Core.Extensions;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.Resources;

namespace DorraVex.Core.ViewModels.MortgageSelection.MortgageOffersSort
{
	public class MortgageOffersSortListViewModel : SelectableFeedViewModel<MortgageOffersSortItemViewModel>,
		IMvxViewModel<MortgageOffersSortEntity, MortgageOffersSortEntity>
	{
		ISafeAsyncCommand _resetCommand;

		public override string Title => AppStrings.Sort;

		public ISafeAsyncCommand ResetCommand =>
			_resetCommand ?? (_resetCommand =
				new SafeAsyncCommand(Reset));

		public MortgageOffersSortListViewModel() : base(true)
		{
		}

		public void Prepare(MortgageOffersSortEntity parameter)
		{
			if (parameter is null) {
				// A null parameter starts with no selection, which later makes the first created
				// option the default.
				Prepare(new System.Collections.Generic.List<MortgageOffersSortItemViewModel>(0));
			} else {
				Prepare(new System.Collections.Generic.List<MortgageOffersSortItemViewModel>(1)
					{ new MortgageOffersSortItemViewModel(parameter, true) });
			}
		}

		override protected Task<System.Collections.Generic.IEnumerable<MortgageOffersSortItemViewModel>> LoadSinglePageFeed()
		{


			OriginalSource = MortgageOffersSortEntity.CreateAll()
				.Select(entity => new MortgageOffersSortItemViewModel(entity)).ToList();
			if (SelectedItems.IsNullOrEmpty()) {
				OriginalSource[0].IsSelected = true;
			} else {
			  	// Options are matched by sort type and direction, not by reference, because
			  	// Prepare's item wraps a separate entity instance. First throws if no option
			  	// matches.
			  	var selectedItemEntity =  SelectedItems[0].Entity;
				OriginalSource.First(item => item.Entity.SortType == selectedItemEntity.SortType && 
					item.Entity.IsAscending == selectedItemEntity.IsAscending)
 				.IsSelected = true;
			}
			return Task.FromResult<System.Collections.Generic.IEnumerable<MortgageOffersSortItemViewModel>>(OriginalSource);
		}

		Task Reset()
		{
			// Reset closes with a null result, the same value CloseAsync returns when nothing is
			// selected.
			return NavigationService.Close(this,
				(MortgageOffersSortEntity) null);
		}

		protected override Task CloseWithSelectedDataAsync()
		{
			// First throws if no item is selected when closing with the selection.
			var selectedItem =
				ItemsCollection.First(item => item.IsSelected);
			return NavigationService.Close(this,
				selectedItem.Entity);
		}

		public override Task CloseAsync()
		{
			// Returns the first selected entity, or null when nothing is selected.
			var closeParameter = SelectedItems.FirstOrDefault()?.Entity;
			return NavigationService.Close(this,
				closeParameter);
		}
	}
}
