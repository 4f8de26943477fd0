/*
 * Declares the bottom sheets view models can open: contact details, period and stage pickers,
 * generic and filter lists, range filters, text and info panels, rating, presentation actions, and
 * an early mortgage payment form. Every method returns void, so any result comes back through a
 * delegate the caller supplies. Some of these are Func returning Task, which lets the caller's
 * handler be asynchronous.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DorraVex.Core.Data.Entity.Cabinet;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.Cabinet.Deals;

namespace DorraVex.Core.Services.Dialogs
{
    public interface IBottomSheetService
    {
        void ShowPersonBottomSheet(string surname, string name, string avatarLink, string phone, string email);
        void ShowPeriodBottomSheet(IEnumerable<SelectableFeedItemViewModel<PeriodEntity>> periods, DateTime from, DateTime to);
        /// <summary>
        /// The stage callback uses the ChangeStage delegate type declared inside DealsViewModel.
        /// </summary>
        void ShowStagesBottomSheet(StageType currentType, DealsViewModel.ChangeStage changeStage);
        void ShowListBottomSheet(IEnumerable<SelectableFeedItemViewModel<string>> items, Func<string, Task> itemSelected);
        void ShowInfoBottomSheet(string title, string info);
        void ShowRatingBottomSheet();
        /// <summary>
        /// Multi-select sheets return all chosen strings at once as an IEnumerable through an
        /// Action, while single-select lists call a Func&lt;string, Task&gt; with one item.
        /// </summary>
        void ShowUniqueAdvancesBottomSheet(IEnumerable<SelectableFeedItemViewModel<string>> items, Action<IEnumerable<string>> itemsSelected);
        void ShowPereustupkaFilterBottomSheet(IEnumerable<SelectableFeedItemViewModel<string>> items, Func<string, Task> itemSelected);
        void ShowLocationFilterBottomSheet(IEnumerable<SelectableFeedItemViewModel<string>> items, Func<string, Task> itemSelected);
        void ShowCeilingHeightFilterBottomSheet(Action<string> returnResult, IEnumerable<string> heights, string from);
        void ShowFinishingsFilterBottomSheet(IEnumerable<SelectableFeedItemViewModel<string>> items, SelectableFeedItemViewModel<string> defaultItem, Action<IEnumerable<string>> itemsSelected);
        /// <summary>
        /// The five callback arguments match the types of the from, to, notFirst, notLast and
        /// onlyLast parameters that seed the sheet.
        /// </summary>
        void ShowFloorFilterBottomSheet(Action<int, int, bool, bool, bool> returnResult, int from, int to, bool notFirst, bool notLast, bool onlyLast);
        void ShowSendReservationBottomSheet(string objectAndBuildingName, string placementName);
        /// <summary>
        /// Each range filter opens with the current from and to values and reports a new pair of
        /// ints through an Action&lt;int, int&gt;.
        /// </summary>
        void ShowPriceFilterBottomSheet(Action<int, int> returnResult, int from, int to);
        void ShowAreaFilterBottomSheet(Action<int, int> returnResult, int from, int to);
        void ShowAreaMeterCostFilterBottomSheet(Action<int, int> returnResult, int from, int to);
        void ShowKitchenAreaFilterBottomSheet(Action<int, int> returnResult, int from, int to);
        /// <summary>
        /// okAction defaults to null, so callers may omit it.
        /// </summary>
        void ShowTextBottomSheet(string title, string text, Action okAction = null);
        void ShowPresentationBottomSheet(Func<string, string, Task> share, Func<string, string, Task> watch, Func<string, string, Task> send);
        /// <summary>
        /// rate and payment default to -1 and isMinTerm to false when omitted; the callback
        /// receives a date, an int, a float and two bools.
        /// </summary>
        void ShowAddEarlyMortgagePaymentSheet(DateTime date, Action<DateTime, int, float, bool, bool> returnResult, float rate = -1, int payment = -1, bool isMinTerm = false);
        /// <summary>
        /// email defaults to null when the caller has no address to pass.
        /// </summary>
        void ShowPresentationEnterEmailBottomSheet(Func<string, Task> returnResult, string email = null);
        void ShowFloorsInBuildingFilterBottomSheet(Action<int> returnResult, int to);
    }
}
