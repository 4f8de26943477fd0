/*
 * Represents one building block in building search results as an expandable row. The owner
 * supplies delegates to show, hide and open storages. The constructor wraps each FlatsParams entry
 * in a FlatBlockViewModel whose click calls back into ShowSectionDetailsAsyncMethod here.
 * Expanding sends the row list and this instance to the show delegate, and collapsing sends the
 * entity to the hide delegate; IsExpanded records which was sent last. Picking a row narrows a
 * cloned search filter to this block and that row's property type, then navigates according to the
 * property type.
 */
using MvvmCross.Commands;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Extensions;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.SearchResults.Complex;
using DorraVex.Core.ViewModels.SearchResults.Search;
using DorraVex.Core.ViewModels.SearchResults.Search.Parkings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace DorraVex.Core.ViewModels.SearchResults
{
    public class LifeBlockItemViewModel : BasePageModel, IBuildingItem
    {
        private SearchObjectsEntity _searchObjectsEntity;
        private List<FlatBlockViewModel> _flatBlockViewModels;
        public LifeBlockEntity Entity { get; private set; }
        public LifeBlockItemViewModel(LifeBlockEntity entity,
            ResultsBuildingViewModel.ShowSectionDetailsAsync showSectionDetailsCommand,
            ResultsBuildingViewModel.HideSectionDetailsAsync hideSectionDetailsCommand,
            ResultsBuildingViewModel.NavigateToStoragesAsync navigateToStoragesCommand,
            SearchObjectsEntity searchObjectsEntity)
        {
            Entity = entity;
            _searchObjectsEntity = searchObjectsEntity;
            ShowSectionDetailsCommand = showSectionDetailsCommand;
            HideSectionDetailsCommand = hideSectionDetailsCommand;
            NavigateToStoragesCommand = navigateToStoragesCommand;

            // The row list is built once, so every expand shows the same instances. Each row
            // writes the filter's BuildingType into its own entity.
            _flatBlockViewModels = Entity.FlatsParams.Select(flats => new FlatBlockViewModel(flats, _searchObjectsEntity.BuildingType, ShowSectionDetailsAsyncMethod))
                                 .ToList();
            IsExpanded = false;
        }

        public ResultsBuildingViewModel.ShowSectionDetailsAsync ShowSectionDetailsCommand { get; }

        public ResultsBuildingViewModel.HideSectionDetailsAsync HideSectionDetailsCommand { get; }

        public ResultsBuildingViewModel.NavigateToStoragesAsync NavigateToStoragesCommand { get; }

        public IEnumerable<FlatParametersItemViewModel> FlatsParams { get; }

        /// <summary>
        /// Signature of the callback that FlatBlockViewModel invokes when a row is clicked.
        /// </summary>
        public delegate Task ShowSectionDetailsAsync(FlatParametersItemViewModel flat);

        private async Task ShowSectionDetailsAsyncMethod(FlatParametersItemViewModel flat)
        {
            // A LifeBlockId that is not numeric cancels the navigation silently.
            if (!int.TryParse(Entity.LifeBlockId, out var buildingId))
            {
                return;
            }

            // The block id and property type are set on the DeepClone result, so
            // _searchObjectsEntity itself is not assigned to here.
            var searchEntity = _searchObjectsEntity.DeepClone();
            searchEntity.BuildingIds = new List<int> { buildingId };
            searchEntity.PropertyType = flat.PropertyType;

            // The three checks are independent. A property type other than Flat, Parking or
            // Storage causes no navigation.
            if (flat.PropertyType == PropertyType.Flat)
            {
                var nav = new Data.Entity.Complex.ComplexesNavigationArgs(searchEntity, Entity, Entity.BlockTitle, false)
                {
                    Flat = flat
                };
                await NavigateTo<ComplexesViewModel, Data.Entity.Complex.ComplexesNavigationArgs>(nav);
            }

            if (flat.PropertyType == PropertyType.Parking)
            {
                // Parking pages take the complex title as the title and the block title as the
                // subtitle.
                await NavigateTo<ParkingViewModel, NavigationArgs.ParkingNavigationArgs>(new NavigationArgs.ParkingNavigationArgs
                {
                    SearchObjectsEntity = searchEntity,
                    Subtitle = Entity.BlockTitle,
                    Title = Entity.ComplexTitle
                });
            }

            if (flat.PropertyType == PropertyType.Storage)
            {
                // Storage navigation goes back through the owner's delegate, along with the row
                // and the narrowed filter.
                await NavigateToStoragesCommand.Invoke(flat, searchEntity);
            }
        }
        bool isExpanded;

        public bool IsExpanded
        {
            get => isExpanded;
            set => SetProperty(ref isExpanded, value);
        }

        ICommand _flatClickCommand;

        public ICommand FlatClickCommand => _flatClickCommand ?? (_flatClickCommand = new MvvmCross.Commands.MvxCommand(OnFlatClick));

        private void OnFlatClick()
        {
            // The state is flipped first, and the new value then decides whether the owner gets a
            // show call or a hide call.
            IsExpanded = !IsExpanded;

            if (IsExpanded)
            {
                ShowSectionDetailsCommand.Invoke(_flatBlockViewModels, this);
            }
            else
            {
                HideSectionDetailsCommand.Invoke(Entity, this);
            }
        }

        /// <summary>
        /// Expand and Hide act only on a real change of state, so repeated calls never notify the
        /// owner twice.
        /// </summary>
        public void Expand()
        {
            if (!IsExpanded)
            {
                IsExpanded = true;
                ShowSectionDetailsCommand.Invoke(_flatBlockViewModels, this);
            }
        }
        public void Hide()
        {
            if (IsExpanded)
            {
                IsExpanded = false;
                HideSectionDetailsCommand.Invoke(Entity, this);
            }
        }

        public int BuildingId
        {
            get
            {
                // Returns 0 when LifeBlockId is not numeric.
                int.TryParse(Entity.LifeBlockId, out var buildingId);
                return buildingId;
            }
        }
        public string BlockTitle => Entity.BlockTitle;

        public string BlockTitleShort => Entity.BlockTitleShort;
        public string Count
        {
            get
            {

                // The suffix depends on type. Flats in new buildings get "кв." and other flats get
                // "пом."; parking gets "м/м"; any other type gets "кл.". For example, Count 12 for
                // parking gives "12 м/м".
                if (Entity.PropertyType == PropertyType.Flat)
                {
                    if (_searchObjectsEntity.BuildingType == BuildingType.New)
                    {
                        return $"{ Entity.Count} кв.";
                    }

                    return $"{ Entity.Count} пом.";
                }

                if (Entity.PropertyType == PropertyType.Parking)
                {
                    return $"{ Entity.Count} м/м";
                }

                return $"{ Entity.Count} кл.";
            }
        }

        public string CompletionTypeShort => Entity.CompletionTypeShort;
        public string CompletionType => Entity.CompletionType;
        /// <summary>
        /// ToCostMlnString formats the value, with "от" before it and "млн" after it.
        /// </summary>
        public string CostMin => $"от {Entity.CostMin.ToCostMlnString()} млн";
    }
}
