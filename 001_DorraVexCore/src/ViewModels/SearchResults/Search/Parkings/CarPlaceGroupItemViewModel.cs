/*
 * Turns one GarageEntity into ready-to-show strings for a group of car places: its area, current
 * and base price with a thousand-rubles suffix, lift and floor, plus a bindable collection of its
 * places.
 */
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Entity.Parkings;
using DorraVex.Core.Extensions;

namespace DorraVex.Core.ViewModels.SearchResults.Search.Parkings
{
	public class CarPlaceGroupItemViewModel : MvxViewModel
	{
		public MvxObservableCollection<CarPlaceItemViewModel> Items { get; }
		public string Square { get; }
		public string Price { get; }
        public string PriceBase { get; }
		public string CarLift { get; }
        public string Floor { get; }

        public CarPlaceGroupItemViewModel(GarageEntity garageEntity)
		{
			// CarPlaces already holds item view models, so they are bound directly without any
			// conversion.
			Items = new MvxObservableCollection<CarPlaceItemViewModel>(garageEntity.CarPlaces);
			Square = garageEntity.Square.ToString();
			Price = garageEntity.Price.ToCostString() + " тыс.руб";
			PriceBase = garageEntity.PriceBase.ToCostString() + " тыс.руб";
			CarLift = garageEntity.CarLift;
            Floor = garageEntity.Floor;
            RaiseAllPropertiesChanged();
		}
	}
}
