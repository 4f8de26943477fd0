/*
 * Lists the buildings of the complex identified by LifeComplexId and opens an object page for a
 * chosen building. Prepare stores the complex id and name, the building and property types, and
 * the building list passed in the navigation args. The page title is the complex name.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Extensions;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.ViewModels.SearchApartments;

namespace DorraVex.Core.ViewModels.SearchResults.Object
{
    public class SelectBuildingViewModel : SelectableFeedViewModel<SelectableBuildingItemViewModel>, IMvxViewModel<SelectBuildingsNavigationArgs>
    {
        BuildingType _buildingType;
        PropertyType _propertyType;
        IMvxCommand _lcDescriptionCommand;

        public SelectBuildingViewModel() : base(false)
        {
        }

        /// <summary>
        /// Null until Prepare has stored the complex name.
        /// </summary>
        public override string Title => _lifeComplexName;

        public override string Subtitle => "Состав жилого комплекса";

        int _lifeComplexId { get; set; }

        string _lifeComplexName { get; set; }

        public List<SelectableBuildingItemViewModel> Buildings { get; set; }

        /// <summary>
        /// Bound per building item; the command parameter supplies the tapped building.
        /// </summary>
        public IMvxCommand LCDescriptionCommand => _lcDescriptionCommand ?? (_lcDescriptionCommand = new MvxAsyncCommand<SelectableBuildingItemViewModel>(OnDescriptionClick));

        public void Prepare(SelectBuildingsNavigationArgs parameter)
        {
            _lifeComplexId = parameter.LifeComplexId;
            Buildings = parameter.SelectedBuildings;
            _lifeComplexName = parameter.LifeComplexName;
            _buildingType = parameter.BuildingType;
            _propertyType = parameter.PropertyType;
        }

        async Task OnDescriptionClick(SelectableBuildingItemViewModel building)
        {
            // The object page opens with the complex id and name, the building's name as subtitle
            // and its id as BuildingId. It also receives the building and property types stored by
            // Prepare.
            await NavigateTo<ObjectViewModel, ObjectNavigationArgs>(
                new ObjectNavigationArgs
                {
                    Id = _lifeComplexId,
                    Title = _lifeComplexName,
                    Subtitle = building.Entity.Name,
                    BuildingId = building.Entity.Id,
                    BuildingType = _buildingType,
                    PropertyType = _propertyType
                });
        }
    }
}
