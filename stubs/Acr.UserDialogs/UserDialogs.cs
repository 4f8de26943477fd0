// Stand-in for Acr.UserDialogs, the device's dialog UI: each alert, confirm, action sheet, date
// prompt and toast is written to a text writer (the console by default) and its answer read from
// a text reader.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public enum iOSPickerStyle
    {
        Auto,
        Compact,
        Inline,
        Wheels
    }

    public class AlertConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = "Ok";
        public Action OnAction { get; set; }
    }

    public class ConfirmConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = "Ok";
        public string CancelText { get; set; } = "Cancel";
        public Action<bool> OnAction { get; set; }
    }

    public class ActionSheetOption
    {
        public ActionSheetOption(string text, Action action = null, string itemIcon = null)
        {
            Text = text;
            Action = action;
            ItemIcon = itemIcon;
        }

        public string Text { get; set; }
        public Action Action { get; set; }
        public string ItemIcon { get; set; }
    }

    public class ActionSheetConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public IList<ActionSheetOption> Options { get; set; } = new List<ActionSheetOption>();
        public ActionSheetOption Cancel { get; set; }
        public ActionSheetOption Destructive { get; set; }
    }

    public class DatePromptResult
    {
        public DatePromptResult(bool ok, DateTime selectedDate)
        {
            Ok = ok;
            SelectedDate = selectedDate;
        }

        public bool Ok { get; }
        public DateTime SelectedDate { get; }
    }

    public class DatePromptConfig
    {
        public string Title { get; set; }
        public DateTime? SelectedDate { get; set; }
        public DateTime? MinimumDate { get; set; }
        public DateTime? MaximumDate { get; set; }
        public iOSPickerStyle iOSPickerStyle { get; set; }
        public Action<DatePromptResult> OnAction { get; set; }
    }

    public interface IUserDialogs
    {
        IDisposable Alert(string message, string title = null, string okText = null);
        IDisposable Alert(AlertConfig config);
        Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);
        IDisposable Confirm(ConfirmConfig config);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);
        IDisposable ActionSheet(ActionSheetConfig config);
        IDisposable DatePrompt(DatePromptConfig config);
        IDisposable Toast(string title, TimeSpan? dismissTimer = null);
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new ConsoleUserDialogs(Console.In, Console.Out);
    }

    public class ConsoleUserDialogs : IUserDialogs
    {
        private readonly TextReader _input;
        private readonly TextWriter _output;

        public ConsoleUserDialogs(TextReader input, TextWriter output)
        {
            _input = input;
            _output = output;
        }

        private sealed class Nothing : IDisposable
        {
            public void Dispose() { }
        }

        private string Ask(string prompt)
        {
            _output.WriteLine(prompt);
            return _input.ReadLine()?.Trim();
        }

        public IDisposable Alert(string message, string title = null, string okText = null)
            => Alert(new AlertConfig { Message = message, Title = title, OkText = okText ?? "Ok" });

        /// <summary>
        /// Acr.UserDialogs shows a dialog and runs OnAction when the user closes it. This stub only
        /// writes a line, runs OnAction at once, and returns a disposable that does nothing, where
        /// the library's disposable dismisses the dialog.
        /// </summary>
        public IDisposable Alert(AlertConfig config)
        {
            _output.WriteLine($"[alert] {Join(config.Title, config.Message)} [{config.OkText}]");
            config.OnAction?.Invoke();
            return new Nothing();
        }

        /// <summary>
        /// Completes at once and ignores cancelToken, whereas the library's task finishes only when
        /// the alert is dismissed.
        /// </summary>
        public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
        {
            Alert(message, title, okText);
            return Task.CompletedTask;
        }

        public IDisposable Confirm(ConfirmConfig config)
        {
            var answer = Ask($"[confirm] {Join(config.Title, config.Message)} (y = {config.OkText}, n = {config.CancelText})");
            config.OnAction?.Invoke(IsYes(answer, config.OkText));
            return new Nothing();
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
        {
            var result = false;
            Confirm(new ConfirmConfig
            {
                Message = message,
                Title = title,
                OkText = okText ?? "Ok",
                CancelText = cancelText ?? "Cancel",
                OnAction = ok => result = ok
            });
            return Task.FromResult(result);
        }

        /// <summary>
        /// Options are numbered from 1; an empty or unknown answer picks Cancel.
        /// </summary>
        public IDisposable ActionSheet(ActionSheetConfig config)
        {
            _output.WriteLine($"[action sheet] {Join(config.Title, config.Message)}");
            for (var i = 0; i < config.Options.Count; i++)
                _output.WriteLine($"  {i + 1}. {config.Options[i].Text}");
            if (config.Cancel != null)
                _output.WriteLine($"  0. {config.Cancel.Text}");
            var answer = Ask("choose a number:");
            if (int.TryParse(answer, out var index) && index >= 1 && index <= config.Options.Count)
                config.Options[index - 1].Action?.Invoke();
            else
                config.Cancel?.Action?.Invoke();
            return new Nothing();
        }

        /// <summary>
        /// A date in yyyy-MM-dd (or dd.MM.yyyy) confirms it; an empty answer cancels.
        /// </summary>
        public IDisposable DatePrompt(DatePromptConfig config)
        {
            // MinimumDate, MaximumDate and iOSPickerStyle are ignored, so any typed date passes,
            // unlike the library's picker, which keeps the choice within the bounds.
            var selected = config.SelectedDate ?? DateTime.Today;
            var answer = Ask($"[date] {config.Title} {selected:yyyy-MM-dd} (yyyy-MM-dd, empty to cancel):");
            var ok = DateTime.TryParseExact(answer, new[] { "yyyy-MM-dd", "dd.MM.yyyy" }, CultureInfo.InvariantCulture,
                DateTimeStyles.None, out var date);
            config.OnAction?.Invoke(new DatePromptResult(ok, ok ? date : selected));
            return new Nothing();
        }

        /// <summary>
        /// dismissTimer is ignored; the library hides the toast once that time has passed.
        /// </summary>
        public IDisposable Toast(string title, TimeSpan? dismissTimer = null)
        {
            _output.WriteLine($"[toast] {title}");
            return new Nothing();
        }

        private static bool IsYes(string answer, string okText)
            => string.Equals(answer, "y", StringComparison.OrdinalIgnoreCase)
               || string.Equals(answer, "yes", StringComparison.OrdinalIgnoreCase)
               || string.Equals(answer, okText, StringComparison.OrdinalIgnoreCase);

        private static string Join(string title, string message)
            => string.IsNullOrEmpty(title) ? message : $"{title}: {message}";
    }
}
