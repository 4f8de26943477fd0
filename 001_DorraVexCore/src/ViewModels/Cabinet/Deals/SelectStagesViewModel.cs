/*
 * Stage filter screen built from the stage groups returned by the cabinet manager. Prepare stores
 * the texts of stages chosen before and a group name. LoadSinglePageFeed turns every group, or
 * only the named one, into rows; the first row of each group is marked as titled, and the earlier
 * selection is restored. Reset switches between all and none selected, and closing returns null
 * when all or none are selected, otherwise the selected rows.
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
    using DorraVex.Core.Data.Enums;
    using DorraVex.Core.Data.Managers.Cabinet;
    using DorraVex.Core.Extensions;
    using DorraVex.Core.Resources;
    using DorraVex.Core.ViewModels.Abstractions;
    using DorraVex.Core.ViewModels.NavigationArgs.Cabinet;

    public class SelectStagesViewModel : SelectableFeedViewModel<StageItemViewModel>, IMvxViewModel<SelectStagesNavArgs, List<StageItemViewModel>>
    {
        private ICabinetManager _cabinetManager;

        private List<string> _selectedStages;

        /// <summary>
        /// Group key to show. When it equals the Russian string of StageType.AllStages, every group
        /// is shown.
        /// </summary>
        private string _stageName;

        public SelectStagesViewModel(ICabinetManager cabinetManager)
            : base(false, false)
        {
            _cabinetManager = cabinetManager;

            ResetCommand = new MvxCommand(Reset);
        }

        public override string Title => AppStrings.Stage;

        public override string ShowResultsButtonTitle => AppStrings.Apply;

        public override ISafeAsyncCommand CloseWithSelectedDataCommand => new SafeAsyncCommand(CloseWithSelectedDataAsync);

        public ICommand ResetCommand { get; }

        protected override async Task<IEnumerable<StageItemViewModel>> LoadSinglePageFeed()
        {
            var stages = await _cabinetManager.GetStages();

            var stageItems = new List<StageItemViewModel>();

            // Each entry maps a group key to its ordered pairs of stage text and color.
            foreach (var item in stages)
            {
                if (_stageName == StageType.AllStages.ToRussianString() || item.Key == _stageName)
                {
                    // The group's first pair becomes the titled row. Every row carries the group
                    // key as its Title and starts unselected, with selection applied below.
                    stageItems.Add(new StageItemViewModel(item.Value.FirstOrDefault().Key, true, false, item.Value.FirstOrDefault().Value, item.Key));
                    foreach (var innerItem in item.Value.Skip(1))
                    {
                        stageItems.Add(new StageItemViewModel(innerItem.Key, false, false, innerItem.Value, item.Key));
                    }
                }
            }

            // Matching is by text, so a stage text that appears in several groups selects a row in
            // each. An empty earlier choice selects every row.
            if (_selectedStages.Count() != 0)
            {
                stageItems.ForEach(item =>
                {
                    if (_selectedStages.Any(i => i == item.Text))
                    {
                        item.IsSelected = true;
                    }
                });
            }
            else
            {
                stageItems.ForEach(item => item.IsSelected = true);
            }

            return stageItems;
        }

        private async Task CloseWithSelectedDataAsync()
        {
            var selectedStages = ItemsCollection.Where(vm => vm.IsSelected).ToList();

            // Same close rule as the option picker: 0 or all of ItemsCount selected closes with
            // null.
            if (selectedStages.Count() == ItemsCount || selectedStages.Count() == 0)
            {
                await NavigationService.Close(this, null);
            }
            else
            {
                await NavigationService.Close(this, selectedStages);
            }
        }

        public void Prepare(SelectStagesNavArgs parameter)
        {
            // Only the texts are kept, so freshly loaded rows are matched by text and not by
            // instance.
            _selectedStages = parameter.SelectedItems.Select(item => item.Text).ToList();
            _stageName = parameter.StageName;
        }

        private void Reset()
        {
            // For example, 3 of 4 selected turns into all 4 selected, and 4 of 4 selected turns
            // into none.
            if (ItemsCollection.Any(item => item.IsSelected is false))
            {
                foreach (var item in ItemsCollection)
                {
                    item.IsSelected = true;
                }
            }
            else
            {
                foreach (var item in ItemsCollection)
                {
                    item.IsSelected = false;
                }
            }
        }
    }
}
