/*
 * Lets the user pick banks from a list fetched through the mortgage calculator manager, and keeps
 * the picks in SelectedItems across reloads and searches. LoadSinglePageFeed builds
 * OriginalSource, and ShowResults either shows that whole list again or hands filtering to the
 * base class. Reset clears every pick. Closing returns either the selection or null.
 */
using DorraVex.Core.ViewModels.Abstractions;
using System.Threading.Tasks;
using MvvmCross.Commands;
using System.Collections.Generic;
using DorraVex.Core.ViewModels.MortgageCalculator.Items;
using System.Linq;
using DorraVex.Core.Data.Managers.MortgageCalculator;

namespace DorraVex.Core.ViewModels.MortgageCalculator
{
    public class BankListViewModel : SelectableFeedViewModel<BankItemViewModel>
    {
        private readonly IMortgageCalculatorManager _mortgageCalculatorManager;
        private IMvxCommand _resetCommand;

        public override string Title => Resources.AppStrings.BankSelection;

        public IMvxCommand ResetCommand => _resetCommand ??= new MvxCommand(Reset);

        public BankListViewModel(IMortgageCalculatorManager mortgageCalculatorManager) : base(false, true)
        {
            _mortgageCalculatorManager = mortgageCalculatorManager;
        }

        /// <summary>
        /// Rebuilds OriginalSource from the fetched banks and matches them to the selection by id,
        /// so a bank stays ticked even when SelectedItems holds other instances. For example, a
        /// selected item with BankId 7 marks the fetched bank with Id 7 as selected.
        /// </summary>
        protected override async Task<IEnumerable<BankItemViewModel>> LoadSinglePageFeed()
        {
            var items = await _mortgageCalculatorManager.GetBankListAsync();

            OriginalSource = items.Select(bank =>
            {
                var isSelected = SelectedItems.Any(selectedItem => selectedItem.BankId == bank.Id);
                return new BankItemViewModel(bank.Id, bank.Logo, bank.Name, isSelected);
            }).ToList();

            return OriginalSource;
        }

        protected override void ShowResults()
        {
            // A null or empty query shows the whole OriginalSource instead of a filtered result.
            // Each flag is first synced with SelectedItems, because picks may have changed while a
            // search was active.
            if (string.IsNullOrEmpty(Query))
            {
                SetDefaultBankList();
                return;
            }

            base.ShowResults();
        }

        private void SetDefaultBankList()
        {
            foreach (var bank in OriginalSource)
            {
                var isSelected = SelectedItems.Any(selectedBank => selectedBank.BankId == bank.BankId);
                bank.IsSelected = isSelected;
            }

            ItemsCollection.ReplaceWith(OriginalSource);
        }

        private void Reset()
        {
            foreach (var bank in OriginalSource)
            {
                bank.IsSelected = false;
            }

            SelectedItems.Clear();
        }

        protected override Task CloseWithSelectedDataAsync()
        {
            return NavigationService.Close(this, SelectedItems);
        }

        public override Task CloseAsync()
        {
            // Closes with a null result rather than an empty list, so the caller can tell a
            // dismissal apart from a confirmed empty selection.
            return NavigationService.Close<List<BankItemViewModel>>(this, null);
        }
    }
}
