/*
 * Offers three ways to display complexes (list, grid and planning) as a selectable feed. Each item
 * carries one ComplexesViewType and takes its title from that value's description. On each load
 * the feed builds the three items in that order. It marks as selected any type already present in
 * SelectedItems, keeps the built list as OriginalSource and also returns it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Extensions;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.SearchResults
{
    public class
        SelectComplexesViewTypeItemViewModel : SelectableFeedItemViewModel
    {
        public SelectComplexesViewTypeItemViewModel(ComplexesViewType complexesViewType, bool isSelected = false)
            : base(complexesViewType.GetDescriptionValue(), isSelected)
        {
            ComplexesViewType = complexesViewType;
        }

        public ComplexesViewType ComplexesViewType { get; }
    }

    public class SelectComplexesViewTypeViewModel : SelectableFeedViewModel<SelectComplexesViewTypeItemViewModel>
    {
        public SelectComplexesViewTypeViewModel() : base(true, null)
        {
        }

        public override string Title => Resources.AppStrings.SelectViewType;

        protected override async Task<IEnumerable<SelectComplexesViewTypeItemViewModel>> LoadSinglePageFeed()
        {
            await Task.Yield();
            // ToList runs the iterator once, so the returned list and the list stored as
            // OriginalSource hold the same item instances rather than two separate sets of new
            // ones.
            var items = ProduceComplexViewItems().ToList();
            OriginalSource = items;
            return items;
        }

        /// <summary>
        /// Selection flags are read from SelectedItems while the sequence is enumerated, so the
        /// items reflect whatever selection exists at load time.
        /// </summary>
        private IEnumerable<SelectComplexesViewTypeItemViewModel> ProduceComplexViewItems()
        {
            yield return new SelectComplexesViewTypeItemViewModel(
                ComplexesViewType.List,
                SelectedItems.Any(vm => vm.ComplexesViewType == ComplexesViewType.List));

            yield return new SelectComplexesViewTypeItemViewModel(
                ComplexesViewType.Grid,
                SelectedItems.Any(vm => vm.ComplexesViewType == ComplexesViewType.Grid));

            yield return new SelectComplexesViewTypeItemViewModel(
                ComplexesViewType.Planning,
                SelectedItems.Any(vm => vm.ComplexesViewType == ComplexesViewType.Planning));
        }
    }
}
