// The start: the console program that stands where Android starts DorraVex (MainApplication,
// Setup, the app start). It composes the app, navigates to the app start and then reads lines:
//   set Phone 9001234567          sets a property of the screen on top
//   set SelectedItem Items[1]     ... to a row where the value is a path
//   run LoginCommand              runs a command of the screen on top
//   run SelectCommand Items[2]    ... with a row of a collection as its parameter
//   run ChangeDateCommand 2025-03-01  ... or with text of the parameter's type
//   run Items[2].ToggleCommand    runs a command of a row
//   wait | show | screens | back | quit
// Dialogs and bottom sheets read their answers from the following lines.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using DorraVex.Core.Commands;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace DorraVex.Host
{
    public static class Program
    {
        public static async Task Main()
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            var input = new ConsoleInput(Console.In);
            var output = Console.Out;
            var presenter = new ConsolePresenter();
            Composition.Compose(presenter, input, output);

            await Settle(presenter, () => Mvx.IoCProvider.Resolve<IMvxAppStart>().StartAsync());
            ConsolePresenter.Render(presenter.Top, output);
            var rendered = Rendered(presenter);

            while (true)
            {
                // A screen the app opens by itself (after a delay or a download) is shown as it
                // comes.
                if (!input.TryNextCommand(200, out var line))
                {
                    if (presenter.Version != rendered)
                    {
                        await Settle(presenter, () => Task.CompletedTask);
                        ConsolePresenter.Render(presenter.Top, output);
                        rendered = Rendered(presenter);
                    }
                    continue;
                }
                if (line == null || line.Trim() == "quit")
                    break;
                line = line.Trim();
                if (line.Length == 0)
                    continue;
                try
                {
                    await Settle(presenter, () => Execute(presenter, line, output));
                }
                catch (Exception exception)
                {
                    output.WriteLine($"! {(exception.InnerException ?? exception).Message}");
                }
                ConsolePresenter.Render(presenter.Top, output);
                rendered = Rendered(presenter);
            }
        }

        /// <summary>
        /// Starts the work and waits for it to end, or for it to show another screen (which may
        /// wait for the user), and then for that screen's initialisation.
        /// </summary>
        private static async Task Settle(ConsolePresenter presenter, Func<Task> start)
        {
            var version = presenter.Version;
            var work = start();
            var deadline = DateTime.UtcNow.AddSeconds(60);
            while (!work.IsCompleted && presenter.Version == version && DateTime.UtcNow < deadline)
                await Task.Delay(20);
            if (work.IsFaulted)
                await work;
            if (presenter.Top?.InitializeTask is Task initialize)
                await Task.WhenAny(initialize, Task.Delay(30000));
            await Task.Delay(50);
        }

        /// <summary>
        /// The version written; a screen still initialising counts as not yet written, so it is
        /// written again once it is ready.
        /// </summary>
        private static int Rendered(ConsolePresenter presenter)
            => presenter.Top?.InitializeTask?.IsCompleted == false ? -1 : presenter.Version;

        private static Task Execute(ConsolePresenter presenter, string line, TextWriter output)
        {
            var top = presenter.Top;
            var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            switch (parts[0])
            {
                case "show":
                    return Task.CompletedTask;
                case "wait":
                    return Task.Delay(5000);
                case "screens":
                    foreach (var screen in presenter.Screens)
                        output.WriteLine($"  {screen.GetType().Name}");
                    return Task.CompletedTask;
                case "back":
                    return Resolve(top, "CloseCommand") is object close
                        ? Run(close, null)
                        : Mvx.IoCProvider.Resolve<IMvxNavigationService>().Close(top);
                case "set" when parts.Length >= 2:
                    Set(top, parts[1], parts.Length > 2 ? parts[2] : string.Empty);
                    return Task.CompletedTask;
                case "run" when parts.Length >= 2:
                    var command = Resolve(top, parts[1]) ?? throw new InvalidOperationException($"no command {parts[1]}");
                    return Run(command, parts.Length > 2 ? Value(top, parts[2], ParameterType(command)) : null);
                default:
                    throw new InvalidOperationException("commands: set <Property> <value or Path> | run <Command> [<Path or value>] | wait | show | screens | back | quit");
            }
        }

        private static Task Run(object command, object parameter)
        {
            switch (command)
            {
                case ISafeAsyncCommand safe:
                    return safe.ExecuteAsync(parameter);
                case IMvxAsyncCommand async:
                    return async.ExecuteAsync(parameter);
            }

            var typed = command.GetType().GetMethods()
                .FirstOrDefault(m => m.Name == "ExecuteAsync" && m.GetParameters().Length == 1
                                     && (parameter == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(parameter)));
            if (typed != null)
                return (Task)typed.Invoke(command, new[] { parameter });
            ((ICommand)command).Execute(parameter);
            return Task.CompletedTask;
        }

        /// <summary>
        /// A path of properties from the screen, each maybe with a row index: Items[2].ToggleCommand.
        /// </summary>
        private static object Resolve(object target, string path)
        {
            foreach (var segment in path.Split('.'))
            {
                var match = Regex.Match(segment, @"^(\w+)(?:\[(\d+)\])?$");
                if (target == null || !match.Success)
                    return null;
                target = target.GetType().GetProperty(match.Groups[1].Value, BindingFlags.Public | BindingFlags.Instance)?.GetValue(target);
                if (match.Groups[2].Success)
                    target = (target as IEnumerable)?.Cast<object>().ElementAtOrDefault(int.Parse(match.Groups[2].Value));
            }
            return target;
        }

        private static void Set(object screen, string path, string text)
        {
            var target = screen;
            var dot = path.LastIndexOf('.');
            if (dot > 0)
            {
                target = Resolve(target, path.Substring(0, dot));
                path = path.Substring(dot + 1);
            }
            var property = target?.GetType().GetProperty(path, BindingFlags.Public | BindingFlags.Instance)
                           ?? throw new InvalidOperationException($"no property {path}");
            property.SetValue(target, Value(screen, text, property.PropertyType));
        }

        /// <summary>
        /// The parameter type of a generic command (MvxCommand&lt;T&gt;, MvxAsyncCommand&lt;T&gt;), or null.
        /// </summary>
        private static Type ParameterType(object command)
            => command.GetType().GetInterfaces()
                .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IMvxCommand<>))
                ?.GetGenericArguments()[0];

        /// <summary>
        /// A typed value: what a path from the screen resolves to (Items[1], Tabs[4].Key), else the
        /// text converted to the type: an enum member's name, a number, a yyyy-MM-dd date.
        /// </summary>
        private static object Value(object screen, string text, Type type)
        {
            if (Resolve(screen, text) is object row && (type == null || type.IsInstanceOfType(row)))
                return row;
            type = type == null ? typeof(string) : Nullable.GetUnderlyingType(type) ?? type;
            return text.Length == 0 && type != typeof(string) ? null
                : type.IsEnum ? Enum.Parse(type, text, true)
                : type == typeof(DateTime) ? DateTime.ParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture)
                : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// The console's lines, read on their own thread: a line goes to a dialog or sheet that is
    /// waiting for its answer, else to the command queue.
    /// </summary>
    public class ConsoleInput : TextReader
    {
        private readonly BlockingCollection<string> _commands = new BlockingCollection<string>();
        private readonly ConcurrentQueue<TaskCompletionSource<string>> _waiting = new ConcurrentQueue<TaskCompletionSource<string>>();
        private readonly object _lock = new object();
        private bool _ended;

        public ConsoleInput(TextReader source)
        {
            new Thread(() =>
            {
                string line;
                while ((line = source.ReadLine()) != null)
                    Dispatch(line);
                lock (_lock)
                {
                    _ended = true;
                    while (_waiting.TryDequeue(out var waiting))
                        waiting.TrySetResult(null);
                    _commands.CompleteAdding();
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// False when no line came within the time; true with null once the input has ended.
        /// </summary>
        public bool TryNextCommand(int milliseconds, out string line)
        {
            if (_commands.TryTake(out line, milliseconds))
                return true;
            line = null;
            return _commands.IsCompleted;
        }

        /// <summary>
        /// A dialog's answer: a line typed ahead, or the next one.
        /// </summary>
        public override string ReadLine()
        {
            TaskCompletionSource<string> answer;
            lock (_lock)
            {
                if (_commands.TryTake(out var typedAhead))
                    return typedAhead;
                if (_ended)
                    return null;
                answer = new TaskCompletionSource<string>();
                _waiting.Enqueue(answer);
            }
            return answer.Task.GetAwaiter().GetResult();
        }

        private void Dispatch(string line)
        {
            lock (_lock)
            {
                if (_waiting.TryDequeue(out var waiting))
                    waiting.TrySetResult(line);
                else
                    _commands.Add(line);
            }
        }
    }
}
