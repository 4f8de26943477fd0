/*
 * Opens the app's bottom sheet dialogs from shared view-model code on Android. Each method reads
 * the top activity from the MvvmCross container at call time. It builds a sheet with the common
 * bottom-sheet theme and posts both construction and Show onto that activity's UI thread, so
 * callers may invoke it from any thread. Sheets that need data binding also get the current
 * fragment from the tab presenter and pass on its binding context. Several list sheets fall back
 * to the activity's own binding context when no MvxFragment is current. With no top activity the
 * request is dropped silently, and nothing is reported back to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Views;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Dialogs;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.Cabinet.Deals;
using DorraVex.Droid.Navigation;
using DorraVex.Droid.Views.Controls;
using DorraVex.Droid.Views.Controls.BottomSheets;

namespace DorraVex.Droid.Platform.Services
{
    /// <summary>
    /// Holds no state: every call resolves its activity and presenter again, so a sheet attaches to
    /// whatever screen is on top when the method runs, not when the service was created.
    /// </summary>
    public class BottomSheetService : IBottomSheetService
    {
        /// <summary>
        /// Needs no binding context, so it is shown whenever a top activity exists; the five
        /// strings are forwarded unchanged.
        /// </summary>
        public void ShowPersonBottomSheet(string surname, string name, string avatarLink, string phone, string email)
        {
            // The tracker's Activity can be null, for example while no activity is on top, which
            // is why the next step checks it before use.
            var current = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

            // Dialog creation and Show must happen on the UI thread. The lambda captures current,
            // so the sheet belongs to this activity even if another one comes to the top before
            // the posted work runs.
            if (current != null) 
                current.RunOnUiThread(() => new PersonBottomSheet(current, Resource.Style.AppBottomSheetDialogTheme,
                     surname, name, avatarLink, phone, email).Show());
        }

        /// <summary>
        /// Shown only when both a top activity and an MvxFragment are current; unlike the list
        /// sheets there is no activity fallback, so on a screen without such a fragment the call
        /// does nothing.
        /// </summary>
        public void ShowPeriodBottomSheet(IEnumerable<SelectableFeedItemViewModel<Core.Data.Entity.Cabinet.PeriodEntity>> periods, DateTime from, DateTime to)
        {
            var current = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            // The presenter is cast to TabViewPresenter to reach CurrentFragment; that result is
            // narrowed with as, so a current fragment of another type yields null and blocks the
            // sheet below.
            var fragment = (Mvx.IoCProvider.Resolve<IMvxAndroidViewPresenter>() as TabViewPresenter)
                .CurrentFragment() as MvvmCross.Platforms.Android.Views.Fragments.MvxFragment;

            // The fragment's BindingContext is cast with as, so a context that is not an
            // IMvxAndroidBindingContext reaches the sheet as null.
            if (current != null && fragment != null) 
                current.RunOnUiThread(() => new PeriodBottomSheet(current, Resource.Style.AppBottomSheetDialogTheme,
                    periods, fragment.BindingContext as IMvxAndroidBindingContext, from, to).Show());
        }

        /// <summary>
        /// Same fragment-only rule as the period sheet; currentType and the changeStage delegate
        /// are forwarded to the sheet unchanged.
        /// </summary>
        public void ShowStagesBottomSheet(StageType currentType, DealsViewModel.ChangeStage changeStage)
        {
            var current = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            var fragment = (Mvx.IoCProvider.Resolve<IMvxAndroidViewPresenter>() as TabViewPresenter)
                .CurrentFragment() as MvvmCross.Platforms.Android.Views.Fragments.MvxFragment;

            if (current != null && fragment != null)
                current.RunOnUiThread(() => new StagesBottomSheet(
                    current, 
                    Resource.Style.AppBottomSheetDialogTheme,
                    fragment.BindingContext as IMvxAndroidBindingContext, 
                    currentType,
                    changeStage)
                    .Show());
        }

        /// <summary>
        /// Single-choice list: itemSelected fills the fifth argument, while the sixth and seventh,
        /// which ShowFinishingsFilterBottomSheet uses for a default item and a multi-selection
        /// callback, stay null, and no title is given.
        /// </summary>
        public void ShowListBottomSheet(IEnumerable<SelectableFeedItemViewModel<string>> items, Func<string, System.Threading.Tasks.Task> itemSelected)
        {
            var current = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            var fragment = (Mvx.IoCProvider.Resolve<IMvxAndroidViewPresenter>() as TabViewPresenter)
                .CurrentFragment() as MvvmCross.Platforms.Android.Views.Fragments.MvxFragment;

            // Preferred path: bind the sheet to the current fragment's context; both branches pass
            // identical arguments apart from the binding context.
            if (current != null && fragment != null)
                current.RunOnUiThread(() => new ListBottomSheet(current, Resource.Style.AppBottomSheetDialogTheme,
                    fragment.BindingContext as IMvxAndroidBindingContext,
                    items,
                    itemSelected,
                    null,
                    null,
                    false,
                    null,
                    false,
                    true,
                    false).Show());
            else if(current != null)
            {
                // Fallback when no MvxFragment is current: a top MvxActivity supplies its own
                // BindingContext instead; if the activity is not an MvxActivity either, nothing is
                // shown.
                var mvxActivity = current as MvxActivity;

                if (mvxActivity != null)
                    current.RunOnUiThread(() => new ListBottomSheet(current, Resource.Style.AppBottomSheetDialogTheme,
                        mvxActivity.BindingContext as IMvxAndroidBindingContext,
                        items,
                        itemSelected,
                        null,
                        null,
                        false,
                        null,
                        false,
                        true,
                        false).Show());
            }
        }

        /// <summary>
        /// Fragment-only like the period sheet; title and info are forwarded as given.
        /// </summary>
        public void ShowInfoBottomSheet(string title, string info)
        {
            var current = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            var fragment = (Mvx.IoCProvider.Resolve<IMvxAndroidViewPresenter>() as TabViewPresenter)
                .CurrentFragment() as MvvmCross.Platforms.Android.Views.Fragments.MvxFragment;

            if (current != null && fragment != null)
                current.RunOnUiThread(() => new InfoBottomSheet(current, Resource.Style.AppBottomSheetDialogTheme,
                    fragment.BindingContext as IMvxAndroidBindingContext,
                    title, info).Show());
        }

        /// <summary>
        /// Here the fragment only gates the call and is not passed on: the rating sheet opens when
        /// an MvxFragment is current or, failing that, when the top activity is an MvxActivity.
        /// </summary>
        public void ShowRatingBottomSheet()
        {
            var current = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            var fragment = (Mvx.IoCProvider.Resolve<IMvxAndroidViewPresenter>() as TabViewPresenter)
                .CurrentFragment() as MvvmCross.Platforms.Android.Views.Fragments.MvxFragment;

            if (current != null)
               if(fragment != null || current is MvxActivity)
                    current.RunOnUiThread(() => new RatingBottomSheet(current, Resource.Style.AppBottomSheetDialogTheme).Show());
        }


        /// <summary>
        /// Multi-selection variant: the fifth argument is null and itemsSelected receives the
        /// chosen strings. The eighth flag is true with a fixed title string, as in every call in
        /// this class that sets a title.
        /// </summary>
        public void ShowUniqueAdvancesBottomSheet(IEnumerable<SelectableFeedItemViewModel<string>> items,
            Action<IEnumerable<string>> itemsSelected)
        {
            var current = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            var fragment = (Mvx.IoCProvider.Resolve<IMvxAndroidViewPresenter>() as TabViewPresenter)
                .CurrentFragment() as MvvmCross.Platforms.Android.Views.Fragments.MvxFragment;

            // Same fragment-then-activity fallback as ShowListBottomSheet, with identical
            // arguments in both branches.
            if (current != null && fragment != null)
                current.RunOnUiThread(() => new ListBottomSheet(current, Resource.Style.AppBottomSheetDialogTheme,
                    fragment.BindingContext as IMvxAndroidBindingContext,
                    items, null, null, itemsSelected, true, "Уникальные преимущества", false, false,
                    false).Show());
            else if (current != null)
            {
                var mvxActivity = current as MvxActivity;

                if (mvxActivity != null)
                    current.RunOnUiThread(() => new ListBottomSheet(current, Resource.Style.AppBottomSheetDialogTheme,
                        mvxActivity.BindingContext as IMvxAndroidBindingContext,
                        items, null, null, itemsSelected, true, "Уникальные преимущества", false, false,
                        false).Show());
            }
        }

        /// <summary>
        /// Single-choice filter with a fixed title; compared with ShowListBottomSheet it differs
        /// only in the title flag, the title itself and the last flag, which is true here.
        /// </summary>
        public void ShowPereustupkaFilterBottomSheet(IEnumerable<SelectableFeedItemViewModel<string>> items, Func<string, System.Threading.Tasks.Task> itemSelected)
        {
            var current = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            var fragment = (Mvx.IoCProvider.Resolve<IMvxAndroidViewPresenter>() as TabViewPresenter)
                .CurrentFragment() as MvvmCross.Platforms.Android.Views.Fragments.MvxFragment;

            if (current != null && fragment != null)
                current.RunOnUiThread(() => new ListBottomSheet(current, Resource.Style.AppBottomSheetDialogTheme,
                    fragment.BindingContext as IMvxAndroidBindingContext,
                    items,
                    itemSelected, 
                    null, 
                    null, 
                    true, 
                    "Переуступка",
                    false,
                    true,
                    true)
                .Show());
            else if (current != null)
            {
                var mvxActivity = current as MvxActivity;

                if (mvxActivity != null)
                    current.RunOnUiThread(() => new ListBottomSheet(current, Resource.Style.AppBottomSheetDialogTheme,
                        mvxActivity.BindingContext as IMvxAndroidBindingContext,
                        items,
                        itemSelected,
                        null,
                        null,
                        true,
                        "Переуступка",
                        false,
                        true,
                        true)
                        .Show());
            }
        }

        /// <summary>
        /// Argument for argument the same as ShowPereustupkaFilterBottomSheet apart from the title
        /// string.
        /// </summary>
        public void ShowLocationFilterBottomSheet(IEnumerable<SelectableFeedItemViewModel<string>> items, Func<string, System.Threading.Tasks.Task> itemSelected)
        {
            var current = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            var fragment = (Mvx.IoCProvider.Resolve<IMvxAndroidViewPresenter>() as TabViewPresenter)
                .CurrentFragment() as MvvmCross.Platforms.Android.Views.Fragments.MvxFragment;

            if (current != null && fragment != null)
                current.RunOnUiThread(() => new ListBottomSheet(current, Resource.Style.AppBottomSheetDialogTheme,
                    fragment.BindingContext as IMvxAndroidBindingContext,
                    items,
                    itemSelected, 
                    null, 
                    null, 
                    true, 
                    "Расположение",
                    false,
                    true,
                    true)
                .Show());
            else if (current != null)
            {
                var mvxActivity = current as MvxActivity;

                if (mvxActivity != null)
                    current.RunOnUiThread(() => new ListBottomSheet(current, Resource.Style.AppBottomSheetDialogTheme,
                        mvxActivity.BindingContext as IMvxAndroidBindingContext,
                        items,
                        itemSelected,
                        null,
                        null,
                        true,
                        "Расположение",
                        false,
                        true,
                        true)
                        .Show());
            }
        }

        /// <summary>
        /// Multi-selection filter with a preselected item: defaultItem fills the sixth argument and
        /// itemsSelected the seventh, while the fifth stays null; the title comes from
        /// AppStrings.Finishing rather than a literal.
        /// </summary>
        public void ShowFinishingsFilterBottomSheet(IEnumerable<SelectableFeedItemViewModel<string>> items, SelectableFeedItemViewModel<string> defaultItem, Action<IEnumerable<string>> itemsSelected)
        {
            var current = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            var fragment = (Mvx.IoCProvider.Resolve<IMvxAndroidViewPresenter>() as TabViewPresenter)
                .CurrentFragment() as MvvmCross.Platforms.Android.Views.Fragments.MvxFragment;

            if (current != null && fragment != null)
                current.RunOnUiThread(() => new ListBottomSheet(current, Resource.Style.AppBottomSheetDialogTheme,
                    fragment.BindingContext as IMvxAndroidBindingContext,
                    items,
                    null, 
                    defaultItem,
                    itemsSelected, 
                    true, 
                    AppStrings.Finishing,
                    false,
                    false,
                    true)
                .Show());
            else if (current != null)
            {
                var mvxActivity = current as MvxActivity;

                if (mvxActivity != null)
                    current.RunOnUiThread(() => new ListBottomSheet(current, Resource.Style.AppBottomSheetDialogTheme,
                        mvxActivity.BindingContext as IMvxAndroidBindingContext,
                        items,
                        null ,
                        defaultItem,
                        itemsSelected,
                        true,
                        AppStrings.Finishing,
                        false,
                        false,
                        true)
                        .Show());
            }
        }

        /// <summary>
        /// Builds its items from plain strings: each height becomes a selectable item, marked
        /// selected when it equals from by ordinal string comparison. For heights ["2.7", "3.0"]
        /// and from "3.0" only the second is marked; from "3" would mark none.
        /// </summary>
        public void ShowCeilingHeightFilterBottomSheet(Action<string> returnResult, IEnumerable<string> heights, string from)
        {
            var current = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            var fragment = (Mvx.IoCProvider.Resolve<IMvxAndroidViewPresenter>() as TabViewPresenter)
                .CurrentFragment() as MvvmCross.Platforms.Android.Views.Fragments.MvxFragment;

            // Select is lazy, so items are produced when the sheet enumerates them, on the UI
            // thread, and every enumeration creates new view-model instances.
            if (current != null && fragment != null)
                current.RunOnUiThread(() => new CollectionBottomSheet(current, Resource.Style.AppBottomSheetDialogTheme,
                    fragment.BindingContext as IMvxAndroidBindingContext,
                    "Высота потолка, м", heights.Select(height => new SelectableFeedItemViewModel(height, height == from)), returnResult).Show());
            else if (current != null)
            {
                var mvxActivity = current as MvxActivity;

                if (mvxActivity != null)
                    current.RunOnUiThread(() => new CollectionBottomSheet(current, Resource.Style.AppBottomSheetDialogTheme,
                        mvxActivity.BindingContext as IMvxAndroidBindingContext,
                        "Высота потолка, м", heights.Select(height => new SelectableFeedItemViewModel(height, height == from)), returnResult).Show());
            }
        }

        /// <summary>
        /// Shown whenever a top activity exists; the starting bounds, the three flags and the
        /// five-value returnResult callback are forwarded unchanged.
        /// </summary>
        public void ShowFloorFilterBottomSheet(Action<int, int, bool, bool, bool> returnResult, int from, int to, bool notFirst, bool notLast, bool onlyLast)
        {
            var current = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
   
            if (current != null)
                current.RunOnUiThread(() => new FilterFloorBottomSheet(current,
                    Resource.Style.AppBottomSheetDialogTheme,
                    from,
                    to,
                    notFirst,
                    notLast,
                    onlyLast,
                    returnResult)
                .Show());
        }
        /// <summary>
        /// Forwards the two names unchanged; no callback is passed, so nothing comes back to the
        /// caller.
        /// </summary>
        public void ShowSendReservationBottomSheet(string objectAndBuildingName, string placementName)
        {
            var current = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;


            if (current != null)
                current.RunOnUiThread(() => new SendReservationBottomSheet(current,
                    Resource.Style.AppBottomSheetDialogTheme,
                    objectAndBuildingName,
                    placementName)
                .Show());
        }

        /// <summary>
        /// Range sheet for price: AppStrings.IfFullPaymentString fills the seventh argument, which
        /// ShowAreaMeterCostFilterBottomSheet fills with a units string and the area sheets leave
        /// null; the last flag is true in every range sheet here.
        /// </summary>
        public void ShowPriceFilterBottomSheet(Action<int, int> returnResult, int from, int to)
        {
            var current = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

            if(current != null)
                current.RunOnUiThread(() => new FromToBottomSheet(current,
                Resource.Style.AppBottomSheetDialogTheme,
                AppStrings.CostTitleString,
                from,
                to,
                returnResult,
                AppStrings.IfFullPaymentString,
                true)
                .Show());
        }

        /// <summary>
        /// Same range sheet as price, but with no extra text in the seventh argument.
        /// </summary>
        public void ShowAreaFilterBottomSheet(Action<int, int> returnResult, int from, int to)
        {
            var current = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

            if (current != null)
                current.RunOnUiThread(() => new FromToBottomSheet(current,
                Resource.Style.AppBottomSheetDialogTheme,
                AppStrings.AreaMetersString,
                from,
                to,
                returnResult,
                null,
                true)
                .Show());
        }

        /// <summary>
        /// Shown whenever a top activity exists; okAction defaults to null and is forwarded as is.
        /// </summary>
        public void ShowTextBottomSheet(string title, string text, Action okAction = null)
        {
            var current = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            var fragment = (Mvx.IoCProvider.Resolve<IMvxAndroidViewPresenter>() as TabViewPresenter)
                .CurrentFragment();

            if (current != null)
                current.RunOnUiThread(() => new TextBottomSheet(current,
                Resource.Style.AppBottomSheetDialogTheme,
                title, 
                text,
                okAction)
                .Show());
        }

        /// <summary>
        /// The three delegates are forwarded in the order share, watch, send; each takes two
        /// strings and returns a Task.
        /// </summary>
        public void ShowPresentationBottomSheet(Func<string, string, System.Threading.Tasks.Task> share, Func<string, string, System.Threading.Tasks.Task> watch, Func<string, string, System.Threading.Tasks.Task> send)
        {
            var current = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

            if (current != null)
                current.RunOnUiThread(() => new PresentationBottomSheet(current,
                Resource.Style.AppBottomSheetDialogTheme,
                share,
                watch,
                send)
                .Show());
        }

        /// <summary>
        /// When the caller omits them, rate -1f, payment -1 and isMinTerm false reach the sheet
        /// unchanged.
        /// </summary>
        public void ShowAddEarlyMortgagePaymentSheet(DateTime date, Action<DateTime, int, float, bool, bool> returnResult, float rate = -1f, int payment = -1, bool isMinTerm = false)
        {
            var current = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

            // The null-conditional call matches the if checks used elsewhere: with no top activity
            // the lambda is never posted.
            current?.RunOnUiThread(() => new AddEarlyMortgagePaymentSheet(current,
                Resource.Style.AppBottomSheetDialogTheme,
                date,
                returnResult,
                rate, 
                payment,
                isMinTerm)
                .Show());
        }

        /// <summary>
        /// email is passed along with the asynchronous returnResult callback.
        /// </summary>
        public void ShowPresentationEnterEmailBottomSheet(Func<string, System.Threading.Tasks.Task> returnResult, string email)
        {
            var current = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

            current?.RunOnUiThread(() => new PresentationEnterEmailBottomSheet(current,
                Resource.Style.AppBottomSheetDialogTheme,
                returnResult,
                email)
                .Show());
        }

        /// <summary>
        /// Single-bound variant: ToBottomSheet receives only the upper value to and reports back
        /// one int.
        /// </summary>
        public void ShowFloorsInBuildingFilterBottomSheet(Action<int> returnResult, int to)
        {
            var current = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

            if (current != null)
                current.RunOnUiThread(() => new ToBottomSheet(current,
                Resource.Style.AppBottomSheetDialogTheme,
                AppStrings.FloorsInBuilding,
                to,
                returnResult,
                null,
                true)
                .Show());
        }

        /// <summary>
        /// Same shape as the price sheet, with AppStrings.MeasurementUnitsRub in the seventh
        /// argument.
        /// </summary>
        public void ShowAreaMeterCostFilterBottomSheet(Action<int, int> returnResult, int from, int to)
        {
            var current = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

            if (current != null)
                current.RunOnUiThread(() => new FromToBottomSheet(current,
                Resource.Style.AppBottomSheetDialogTheme,
                AppStrings.AreaMeterCostTitleString,
                from,
                to,
                returnResult,
                AppStrings.MeasurementUnitsRub,
                true)
                .Show());
        }

        /// <summary>
        /// Same arguments as the area sheet apart from the title string.
        /// </summary>
        public void ShowKitchenAreaFilterBottomSheet(Action<int, int> returnResult, int from, int to)
        {
            var current = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

            if (current != null)
                current.RunOnUiThread(() => new FromToBottomSheet(current,
                Resource.Style.AppBottomSheetDialogTheme,
                AppStrings.KitchenAreaTitleString,
                from,
                to,
                returnResult,
                null,
                true)
                .Show());
        }
    }
}
