// The start: console stand-ins for the Droid platform services that Setup registers. What a phone
// would show or hand to another app is written to the console; what the user would pick in a
// bottom sheet is read from it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DorraVex.Core.Data.Entity.Cabinet;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Interfaces;
using DorraVex.Core.Services;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.Services.Dialogs;
using DorraVex.Core.Services.RatingService;
using DorraVex.Core.Services.Toast;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.Cabinet.Deals;
using DorraVex.Core.ViewModels.Messages;
using Microsoft.AppCenter.Analytics;
using MvvmCross;
using MvvmCross.Plugin.Messenger;

namespace DorraVex.Host
{
    /// <summary>
    /// Droid's AnalyticsService hands events to App Center Analytics; so does this.
    /// </summary>
    public class ConsoleAnalyticsService : IAnalyticsService
    {
        public void Report(string eventName) => Analytics.TrackEvent(eventName);

        public void Report(string eventName, Dictionary<string, string> parameters) => Analytics.TrackEvent(eventName, parameters);
    }

    public class ConsolePlatformAction : IPlatformAction
    {
        private readonly TextWriter _output;

        public ConsolePlatformAction(TextWriter output)
        {
            _output = output;
        }

        public void OpenUrl(string url) => _output.WriteLine($"[open url] {url}");

        public void OpenDial(string phone) => _output.WriteLine($"[dial] {phone}");

        public void OpenEmail(string email) => _output.WriteLine($"[e-mail] {email}");

        public void OpenAppStore() => _output.WriteLine("[app store] the app's page");
    }

    public class ConsoleChangeIconService : IChangeIconService
    {
        private readonly TextWriter _output;

        public ConsoleChangeIconService(TextWriter output)
        {
            _output = output;
        }

        public void ChangeIcon(int iconId) => _output.WriteLine($"[icon] {iconId}");
    }

    public class ConsoleRequestReviewService : IRequestReviewService
    {
        private readonly TextWriter _output;

        public ConsoleRequestReviewService(TextWriter output)
        {
            _output = output;
        }

        public void RequestReview() => _output.WriteLine("[review] the store's review prompt");
    }

    public class ConsoleToastService : IToastService
    {
        private readonly TextWriter _output;

        public ConsoleToastService(TextWriter output)
        {
            _output = output;
        }

        public void ShowToast(string message) => _output.WriteLine($"[toast] {message}");
    }

    /// <summary>
    /// Each sheet is written as a numbered list or a prompt; the answer line picks items by their
    /// numbers (comma separated where several may be picked) or gives the values, and an empty
    /// line dismisses the sheet.
    /// </summary>
    public class ConsoleBottomSheetService : IBottomSheetService
    {
        private readonly TextReader _input;
        private readonly TextWriter _output;

        public ConsoleBottomSheetService(TextReader input, TextWriter output)
        {
            _input = input;
            _output = output;
        }

        public void ShowPersonBottomSheet(string surname, string name, string avatarLink, string phone, string email)
            => _output.WriteLine($"[sheet] {surname} {name}, {phone}, {email}, {avatarLink}");

        public void ShowPeriodBottomSheet(IEnumerable<SelectableFeedItemViewModel<PeriodEntity>> periods, DateTime from, DateTime to)
        {
            var list = periods.ToList();
            var answer = Ask("period", list.Select(p => p.Text), $"or a range: yyyy-MM-dd yyyy-MM-dd (now {from:yyyy-MM-dd} {to:yyyy-MM-dd})");
            var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            var dates = Split(answer);
            if (dates.Length == 2 && TryDate(dates[0], out var start) && TryDate(dates[1], out var end))
                messenger.Publish(new PeriodSelectedMessage(this, start, end));
            else if (First(answer, list.Count) is int index)
                messenger.Publish(new PeriodSelectedMessage(this, list[index].Entity));
        }

        public void ShowStagesBottomSheet(StageType currentType, DealsViewModel.ChangeStage changeStage)
        {
            var stages = Enum.GetValues(typeof(StageType)).Cast<StageType>().ToList();
            var answer = Ask($"stage (now {currentType})", stages.Select(s => s.ToString()));
            if (First(answer, stages.Count) is int index)
                changeStage(stages[index]);
        }

        public void ShowListBottomSheet(IEnumerable<SelectableFeedItemViewModel<string>> items, Func<string, Task> itemSelected)
            => PickOne("list", items, itemSelected);

        public void ShowInfoBottomSheet(string title, string info) => _output.WriteLine($"[sheet] {title}: {info}");

        public void ShowRatingBottomSheet() => _output.WriteLine("[sheet] rate the app");

        public void ShowUniqueAdvancesBottomSheet(IEnumerable<SelectableFeedItemViewModel<string>> items, Action<IEnumerable<string>> itemsSelected)
            => PickMany("unique advantages", items, itemsSelected);

        public void ShowPereustupkaFilterBottomSheet(IEnumerable<SelectableFeedItemViewModel<string>> items, Func<string, Task> itemSelected)
            => PickOne("assignment", items, itemSelected);

        public void ShowLocationFilterBottomSheet(IEnumerable<SelectableFeedItemViewModel<string>> items, Func<string, Task> itemSelected)
            => PickOne("location", items, itemSelected);

        public void ShowCeilingHeightFilterBottomSheet(Action<string> returnResult, IEnumerable<string> heights, string from)
        {
            var list = heights.ToList();
            var answer = Ask($"ceiling height (now {from})", list);
            if (First(answer, list.Count) is int index)
                returnResult(list[index]);
        }

        public void ShowFinishingsFilterBottomSheet(IEnumerable<SelectableFeedItemViewModel<string>> items, SelectableFeedItemViewModel<string> defaultItem, Action<IEnumerable<string>> itemsSelected)
            => PickMany($"finishes (default {defaultItem?.Text})", items, itemsSelected);

        public void ShowFloorFilterBottomSheet(Action<int, int, bool, bool, bool> returnResult, int from, int to, bool notFirst, bool notLast, bool onlyLast)
        {
            var values = Numbers($"floors: from to notFirst notLast onlyLast (now {from} {to} {notFirst} {notLast} {onlyLast})");
            if (values.Length == 5)
                returnResult((int)values[0], (int)values[1], values[2] != 0, values[3] != 0, values[4] != 0);
        }

        public void ShowSendReservationBottomSheet(string objectAndBuildingName, string placementName)
            => _output.WriteLine($"[sheet] reservation sent: {objectAndBuildingName}, {placementName}");

        public void ShowPriceFilterBottomSheet(Action<int, int> returnResult, int from, int to) => Range("price", returnResult, from, to);

        public void ShowAreaFilterBottomSheet(Action<int, int> returnResult, int from, int to) => Range("area", returnResult, from, to);

        public void ShowAreaMeterCostFilterBottomSheet(Action<int, int> returnResult, int from, int to) => Range("cost of a metre", returnResult, from, to);

        public void ShowKitchenAreaFilterBottomSheet(Action<int, int> returnResult, int from, int to) => Range("kitchen area", returnResult, from, to);

        public void ShowTextBottomSheet(string title, string text, Action okAction = null)
        {
            _output.WriteLine($"[sheet] {title}: {text}");
            okAction?.Invoke();
        }

        public void ShowPresentationBottomSheet(Func<string, string, Task> share, Func<string, string, Task> watch, Func<string, string, Task> send)
        {
            var actions = new[] { share, watch, send };
            var answer = Ask("presentation: choose an action, then give the e-mail and comment on the next lines",
                new[] { "share", "watch", "send" });
            if (First(answer, actions.Length) is int index)
                actions[index](_input.ReadLine(), _input.ReadLine()).GetAwaiter().GetResult();
        }

        public void ShowAddEarlyMortgagePaymentSheet(DateTime date, Action<DateTime, int, float, bool, bool> returnResult, float rate = -1, int payment = -1, bool isMinTerm = false)
        {
            _output.WriteLine($"[sheet] early payment: yyyy-MM-dd amount percent isMinTerm remove (now {date:yyyy-MM-dd} {payment} {rate} {isMinTerm})");
            var parts = Split(_input.ReadLine());
            if (parts.Length == 5 && TryDate(parts[0], out var day) && int.TryParse(parts[1], out var amount)
                && float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var percent)
                && bool.TryParse(parts[3], out var minTerm) && bool.TryParse(parts[4], out var remove))
                returnResult(day, amount, percent, minTerm, remove);
        }

        public void ShowPresentationEnterEmailBottomSheet(Func<string, Task> returnResult, string email)
        {
            _output.WriteLine($"[sheet] e-mail for the presentation (now {email}):");
            var answer = _input.ReadLine()?.Trim();
            if (!string.IsNullOrEmpty(answer))
                returnResult(answer).GetAwaiter().GetResult();
        }

        public void ShowFloorsInBuildingFilterBottomSheet(Action<int> returnResult, int to)
        {
            var values = Numbers($"floors in the building up to (now {to})");
            if (values.Length == 1)
                returnResult((int)values[0]);
        }

        private void PickOne(string title, IEnumerable<SelectableFeedItemViewModel<string>> items, Func<string, Task> itemSelected)
        {
            var list = items.ToList();
            var answer = Ask(title, list.Select(i => i.Text));
            if (First(answer, list.Count) is int index)
                itemSelected(list[index].Entity).GetAwaiter().GetResult();
        }

        private void PickMany(string title, IEnumerable<SelectableFeedItemViewModel<string>> items, Action<IEnumerable<string>> itemsSelected)
        {
            var list = items.ToList();
            var answer = Ask(title + " (several: 1,3)", list.Select(i => i.Text));
            if (answer != null)
                itemsSelected(Pick(answer, list.Count).Select(i => list[i].Entity).ToList());
        }

        private void Range(string title, Action<int, int> returnResult, int from, int to)
        {
            var values = Numbers($"{title}: from to (now {from} {to})");
            if (values.Length == 2)
                returnResult((int)values[0], (int)values[1]);
        }

        private string Ask(string title, IEnumerable<string> options, string hint = null)
        {
            _output.WriteLine($"[sheet] {title}");
            var number = 1;
            foreach (var option in options)
                _output.WriteLine($"  {number++}. {option}");
            if (hint != null)
                _output.WriteLine($"  {hint}");
            var answer = _input.ReadLine()?.Trim();
            return string.IsNullOrEmpty(answer) ? null : answer;
        }

        private double[] Numbers(string prompt)
        {
            _output.WriteLine($"[sheet] {prompt}");
            return Split(_input.ReadLine())
                .Select(p => bool.TryParse(p, out var flag) ? (flag ? 1 : 0)
                    : double.TryParse(p, NumberStyles.Float, CultureInfo.InvariantCulture, out var number) ? number : double.NaN)
                .Where(n => !double.IsNaN(n))
                .ToArray();
        }

        private static string[] Split(string line)
            => (line ?? string.Empty).Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);

        private static IEnumerable<int> Pick(string answer, int count)
            => Split(answer).Select(p => int.TryParse(p, out var n) ? n - 1 : -1).Where(i => i >= 0 && i < count);

        private static int? First(string answer, int count) => Pick(answer, count).Select(i => (int?)i).FirstOrDefault();

        private static bool TryDate(string text, out DateTime date)
            => DateTime.TryParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
    }
}
