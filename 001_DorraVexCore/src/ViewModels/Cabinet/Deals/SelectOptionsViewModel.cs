/*
 * Option filter screen. Prepare sets the title from the option name and stores the texts of
 * options chosen before. LoadSinglePageFeed fetches options from the cabinet manager and
 * preselects them, reset selects every item, and closing returns the selected items. No earlier
 * choice and a full current choice both mean no filter: every item starts selected, and closing
 * with all or none selected returns null.
 */
namespace DorraVex.Core.ViewModels.Cabinet.Deals
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using MvvmCross.Commands;
    using MvvmCross.ViewModels;

    using DorraVex.Core.Commands;
    using DorraVex.Core.Data.Managers.Cabinet;
    using DorraVex.Core.Extensions;
    using DorraVex.Core.Resources;
    using DorraVex.Core.ViewModels.Abstractions;
    using DorraVex.Core.ViewModels.NavigationArgs.Cabinet;

    public class SelectOptionsViewModel : SelectableFeedViewModel<SelectableFeedItemViewModel>, IMvxViewModel<SelectOptionsNavArgs, List<SelectableFeedItemViewModel>>
    {
        private List<string> _selectedItems;

        private ICabinetManager _cabinetManager;

        public SelectOptionsViewModel(ICabinetManager cabinetManager)
            : base(false, false)
        {
            _cabinetManager = cabinetManager;

            ResetCommand = new MvxCommand(Reset);
        }

        public ICommand ResetCommand { get; }

        public override ISafeAsyncCommand CloseWithSelectedDataCommand => new SafeAsyncCommand(CloseWithSelectedDataAsync);

        public override string ShowResultsButtonTitle => AppStrings.Apply;

        protected override async Task<IEnumerable<SelectableFeedItemViewModel>> LoadSinglePageFeed()
        {
            // The flag passed to GetOptions is true only when the title set in Prepare equals this
            // exact literal.
            var selectOptions = (await _cabinetManager.GetOptions(Title == "Залог/Акт"))
                .Select(item => new SelectableFeedItemViewModel(item, false))
                .ToList();

            selectOptions.ForEach(item =>
            {
                // For example, an earlier choice ["A"] against options A and B selects only A,
                // while a null or empty earlier choice selects both.
                if (_selectedItems.IsNullOrEmpty() || _selectedItems.Any(key => key == item.Text))
                {
                    item.IsSelected = true;
                }
            });

            return selectOptions;
        }

        public void Prepare(SelectOptionsNavArgs parameter)
        {
            Title = parameter.OptionName;
            _selectedItems = parameter.SelectedItems;
        }

        private void Reset()
        {
            // Reset selects every item, which matches the all-selected state that stands for no
            // filter.
            foreach (var item in ItemsCollection)
            {
                item.IsSelected = true;
            }
        }

        private async Task CloseWithSelectedDataAsync()
        {
            var selectedStages =
                ItemsCollection.Where(vm => vm.IsSelected).ToList();

            // For example, with 5 items, 5 or 0 selected closes with null, and 2 selected returns
            // those 2 items.
            if (selectedStages.Count() == ItemsCount || selectedStages.Count() == 0)
            {
                await NavigationService.Close(this, null);
            }
            else
            {
                await NavigationService.Close(this, selectedStages);
            }
        }
    }
}
