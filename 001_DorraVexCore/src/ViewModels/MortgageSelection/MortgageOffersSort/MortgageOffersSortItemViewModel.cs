/*
 * One selectable sort option, titled by the entity's sort title and optionally marked selected
 * when created.
 */
using DorraVex.Core.Data.Entity.MortgageSelection;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.MortgageSelection.MortgageOffersSort
{
	public class MortgageOffersSortItemViewModel : SelectableFeedItemViewModel<MortgageOffersSortEntity>
	{
		public MortgageOffersSortItemViewModel(MortgageOffersSortEntity entity, bool isSelected = false) :
			base(entity, entity.GetSortTitle(), isSelected)
		{
		}
	}
}
