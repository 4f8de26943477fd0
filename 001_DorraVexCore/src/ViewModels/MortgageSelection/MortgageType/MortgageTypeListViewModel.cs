/*
 * Lists mortgage types fetched from the search manager as a selectable feed and returns the
 * checked items to the caller. Loading checks the items that match the incoming selection, or
 * every item when there is none, and Reset unchecks everything. Closing turns an all-checked or
 * none-checked state into an empty list, while a plain close returns null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.MortgageSelection.MortgageType
{
    public class MortgageTypeListViewModel : SelectableFeedViewModel<MortgageTypeItemViewModel>
    {
        private readonly ISearchObjectsManager _searchObjectsManager;
        
        public override string Title => AppStrings.MortgageType;

        private IMvxCommand _resetCommand;

        public IMvxCommand ResetCommand => _resetCommand ??= new MvxCommand(Reset);

        public MortgageTypeListViewModel(ISearchObjectsManager searchObjectsManager) : base(false, false)
        {
            _searchObjectsManager = searchObjectsManager;
        }

        protected override async Task<IEnumerable<MortgageTypeItemViewModel>> LoadSinglePageFeed()
        {
            var mortgageTypesEntity = await _searchObjectsManager.GetMortgageTypes();
            
            // This is captured once, before the projection runs. With no prior selection, types A
            // and B both start checked and are added to SelectedItems, while a prior selection of
            // A checks only A.
            var isSelectedItemsEmpty = SelectedItems.Count == 0;

            OriginalSource = mortgageTypesEntity
                .Select(mortgageType =>
                {
                    var isSelected = isSelectedItemsEmpty || SelectedItems.Any(selectedItem => selectedItem.MortgageTypeId == mortgageType.MortgageTypeId);
                    var viewModel = new MortgageTypeItemViewModel(mortgageType.MortgageTypeId, mortgageType.MortgageTypeName, isSelected);

                    if (isSelectedItemsEmpty)
                    {
                        SelectedItems.Add(viewModel);
                    }
                    
                    return viewModel;
                })
                .ToList();
            
            return OriginalSource;
        }
        
        private void Reset()
        {
            // Unchecks every loaded item and empties SelectedItems, so the items and the selection
            // list agree.
            foreach (var item in OriginalSource)
            {
                item.IsSelected = false;
            }

            SelectedItems.Clear();
        }

        protected override Task CloseWithSelectedDataAsync()
        {
            if (OriginalSource.TrueForAll(vm => vm.IsSelected)
                || OriginalSource.TrueForAll(vm => vm.IsSelected == false))
            {
                // All checked and none checked both mean no restriction, so either case is sent
                // back as an empty list.
                return NavigationService.Close(this, new List<MortgageTypeItemViewModel>(0));
            }
            
            return NavigationService.Close(this, SelectedItems);
        }
        
        public override Task CloseAsync()
            => NavigationService.Close<List<MortgageTypeItemViewModel>>(this, null);
    }
}
