/*
 * Shows the mortgage FAQ as an expandable list loaded through the interaction manager. This view
 * model hands two callbacks to each FAQItemViewModel, which calls them on expanding or collapsing,
 * so the count of expanded items and the expand-all button title stay current. Loading starts from
 * Initialize, and with no network it shows an alert and closes instead of fetching.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.DTO.FAQ;
using DorraVex.Core.Data.Managers.Interaction;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.MortgageSection.FAQ
{
    public class FAQViewModel : BaseExpandableListModel
    {
        private readonly IInteractionManager _interactionManager;
        public override string Title => AppStrings.FAQTitle;

        public override string Subtitle => AppStrings.MortgageString;

        public FAQViewModel(IInteractionManager interactionManager)
        {
            _interactionManager = interactionManager;
            Items = new MvxObservableCollection<IExpandableListItem>();
        }

        public override Task Initialize()
        {
            return LoadDataAsync();
        }

        public override async Task LoadDataAsync()
        {
            if (!Connectivity.NetworkAccess.HasConnection())
            {
                await Dialog.CloseWithAlert(AppStrings.NoInternetConnectionMessage, CloseAsync);
                return;
            }

            Loading = true;

            var faqFeed = await _interactionManager.GetFaqList();

            var items = faqFeed.Select(faq => new FAQItemViewModel(faq.Answer, faq.Question, faq.Id, ShowSectionDetailsAsyncMethod,
                HideSectionDetailsAsyncMethod));

            // Items is cleared and refilled and _allExpanded is reset, so the button title is
            // recomputed for the fresh list.
            Items.Clear();
            Items.AddRange(items);
            _allExpanded = false;
            await RaisePropertyChanged(nameof(ExpandButtonTitle));

            Loading = false;
        }

        public delegate Task ShowSectionDetailsAsync(
            FAQItemViewModel expandingItem);

        public delegate Task HideSectionDetailsAsync(
            FAQItemViewModel colapsingItem);

        private async Task ShowSectionDetailsAsyncMethod(
            FAQItemViewModel expandingItem)
        {
            // On iOS the item is inserted again just after itself and its old slot is removed.
            // This raises an insert and a remove change for the row without moving it. For an item
            // at index 2, Insert(3) puts it at 2 and 3, and RemoveAt(2) leaves it at 2.
            var index = Items.IndexOf(expandingItem) + 1;
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                Items.Insert(index, expandingItem);
                Items.RemoveAt(index - 1);
            }
            _expadedItems += 1;
            // All items count as expanded only when the counter equals the item count. For
            // example, with 5 questions the fifth expansion sets _allExpanded.
            _allExpanded = Items.Count() == _expadedItems;
            await RaisePropertyChanged(nameof(ExpandButtonTitle));
        }

        private async Task HideSectionDetailsAsyncMethod(
            FAQItemViewModel colapsingItem)
        {
            var index = Items.IndexOf(colapsingItem) + 1;
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                Items.Insert(index, colapsingItem);
                Items.RemoveAt(index - 1);
            }
            // Collapsing lowers the counter and recomputes the flag the same way, then refreshes
            // ExpandButtonTitle.
            _expadedItems -= 1;
            _allExpanded = Items.Count() == _expadedItems;
            await RaisePropertyChanged(nameof(ExpandButtonTitle));
        }
    }
}
