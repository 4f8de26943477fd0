/*
 * Wraps one FlatParamsEntity as a row in a building's section list and exposes its count plus its
 * cost, price and area ranges. The constructor writes the building type into the entity passed in,
 * so every holder of that entity sees the change. A click wraps the entity in a
 * FlatParametersItemViewModel and passes it to the delegate the owner supplied;
 * LifeBlockItemViewModel supplies its ShowSectionDetailsAsyncMethod.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Extensions;
using DorraVex.Core.ViewModels.SearchResults.Search;
using System.Windows.Input;

namespace DorraVex.Core.ViewModels.SearchResults
{
    public class FlatBlockViewModel : MvxViewModel, IBuildingItem
    {
        private FlatParamsEntity _entity;
        private ICommand _ClickCommand;

        public FlatBlockViewModel(FlatParamsEntity entity, BuildingType buildingType, LifeBlockItemViewModel.ShowSectionDetailsAsync showSectionDetailsCommand)
        {
            _entity = entity;
            // Assigns to the entity itself rather than to a field here, so BuildingType below
            // reads back this value.
            _entity.BuildingType = buildingType;
            ShowSectionDetailsCommand = showSectionDetailsCommand;
        }

        public RoomCounter FlatType => _entity.FlatType;

        public int Count => _entity.Count;

        /// <summary>
        /// Cost bounds are formatted through ToCostString on every read; price and area bounds are
        /// returned raw.
        /// </summary>
        public string CostMax => _entity.CostMax.ToCostString();
        public string CostMin => _entity.CostMin.ToCostString();
        public double PriceMax => _entity.PriceMax;
        public double PriceMin => _entity.PriceMin;
        public double AreaAllMax => _entity.AreaAllMax;
        public double AreaAllMin => _entity.AreaAllMin;
        public PropertyType PropertyType => _entity.PropertyType;
        public BuildingType BuildingType => _entity.BuildingType;

        public LifeBlockItemViewModel.ShowSectionDetailsAsync ShowSectionDetailsCommand { get; }

        public ICommand ClickCommand => _ClickCommand ?? (_ClickCommand =
                    new MvxCommand(OnClick));

        public void Expand()
        {

        }
        public void Hide()
        {

        }

        private void OnClick()
        {
            // A new FlatParametersItemViewModel is built on each click; the Task returned by the
            // delegate is not awaited.
            ShowSectionDetailsCommand.Invoke(new FlatParametersItemViewModel(_entity));
        }
    }
}
