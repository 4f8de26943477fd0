// The start: the presenter. Each shown view model is a screen on a stack; it gets the view
// lifecycle calls a view would make, and is written as text: its title, its public properties and
// values (collections as numbered rows of their items' properties) and its commands. It also does
// the main page's part of the tab bar: a TabNavigationMessage selects that bottom tab.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using DorraVex.Core.Commands;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.Messages;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace DorraVex.Host
{
    public class ConsolePresenter : IMvxViewPresenter
    {
        private const int MaxRows = 30;
        private readonly List<IMvxViewModel> _screens = new List<IMvxViewModel>();
        private MvxSubscriptionToken _tabNavigation;

        /// <summary>
        /// Grows with every screen shown or closed.
        /// </summary>
        public int Version { get; private set; }

        public IMvxViewModel Top
        {
            get
            {
                lock (_screens)
                    return _screens.LastOrDefault();
            }
        }

        public IReadOnlyList<IMvxViewModel> Screens
        {
            get
            {
                lock (_screens)
                    return _screens.ToList();
            }
        }

        /// <summary>
        /// MvvmCross's Android presenter starts an activity, and that view's lifecycle later calls
        /// the view model. This presenter makes those calls itself, at once: the previous top gets
        /// ViewDisappearing and ViewDisappeared, then the shown model gets ViewCreated,
        /// ViewAppearing and ViewAppeared. It returns true without waiting for anything to be
        /// drawn.
        /// </summary>
        public Task<bool> Show(IMvxViewModel viewModel, IMvxBundle presentationBundle)
        {
            var previous = Top;
            previous?.ViewDisappearing();
            previous?.ViewDisappeared();
            bool created;
            lock (_screens)
            {
                // A view model already on the stack is moved to the top rather than added twice,
                // and it is not subscribed a second time.
                created = !_screens.Remove(viewModel);
                _screens.Add(viewModel);
                Version++;
            }
            viewModel.ViewCreated();
            // Droid's BaseActivity subscribes the page when its view is created.
            if (created)
                (viewModel as BasePageModel)?.DoSubscribe();
            viewModel.ViewAppearing();
            viewModel.ViewAppeared();
            return Task.FromResult(true);
        }

        /// <summary>
        /// Closing removes the view model from the list and makes the lifecycle calls itself, where
        /// Android would finish a view. A view model that is not on the stack gives false and gets
        /// no calls. When the closed one was on top, the new top gets ViewAppearing and
        /// ViewAppeared again.
        /// </summary>
        public Task<bool> Close(IMvxViewModel viewModel)
        {
            bool wasTop;
            lock (_screens)
            {
                wasTop = _screens.LastOrDefault() == viewModel;
                if (!_screens.Remove(viewModel))
                    return Task.FromResult(false);
                Version++;
            }
            viewModel.ViewDisappearing();
            viewModel.ViewDisappeared();
            (viewModel as BasePageModel)?.DoUnsubscribe();
            viewModel.ViewDestroy();
            if (wasTop)
            {
                Top?.ViewAppearing();
                Top?.ViewAppeared();
            }
            return Task.FromResult(true);
        }

        /// <summary>
        /// As the main page's tab bar does, a TabNavigationMessage selects the tab at that position
        /// of the open main page.
        /// </summary>
        public void FollowTabNavigation(IMvxMessenger messenger)
        {
            _tabNavigation = messenger.Subscribe<TabNavigationMessage>(message =>
            {
                var main = Screens.OfType<MainViewModel>().LastOrDefault();
                var tab = main?.Tabs.Keys.ElementAtOrDefault(message.TabNumber);
                if (tab != null)
                    main.BottomNavigationItemSelectedCommand.Execute(tab);
            });
        }

        public static void Render(object viewModel, TextWriter output)
        {
            if (viewModel == null)
            {
                output.WriteLine("(no screen)");
                return;
            }

            var type = viewModel.GetType();
            output.WriteLine();
            output.WriteLine($"=== {type.Name}: {Read(viewModel, type.GetProperty("Title"))}");
            var commands = new List<string>();
            foreach (var property in Properties(type).Where(p => p.Name != "Title"))
            {
                if (typeof(ICommand).IsAssignableFrom(property.PropertyType) || typeof(ISafeAsyncCommand).IsAssignableFrom(property.PropertyType))
                {
                    commands.Add(property.Name);
                    continue;
                }

                var value = Read(viewModel, property);
                if (value is IEnumerable rows && !(value is string))
                {
                    var items = rows.Cast<object>().ToList();
                    output.WriteLine($"{property.Name}: {items.Count} rows");
                    for (var i = 0; i < items.Count && i < MaxRows; i++)
                        output.WriteLine($"  [{i}] {Row(items[i])}");
                    if (items.Count > MaxRows)
                        output.WriteLine($"  ... {items.Count - MaxRows} more");
                }
                else
                {
                    output.WriteLine($"{property.Name} = {Format(value)}");
                }
            }
            output.WriteLine($"commands: {string.Join(", ", commands)}");
        }

        private static string Row(object item)
        {
            if (item == null || IsSimple(item.GetType()))
                return Format(item);
            var type = item.GetType();
            var cells = Properties(type)
                .Where(p => IsSimple(p.PropertyType))
                .Select(p => $"{p.Name}={Format(Read(item, p))}");
            var commands = Properties(type)
                .Where(p => typeof(ICommand).IsAssignableFrom(p.PropertyType) || typeof(ISafeAsyncCommand).IsAssignableFrom(p.PropertyType))
                .Select(p => p.Name)
                .ToList();
            return string.Join("; ", cells) + (commands.Any() ? $" | {string.Join(", ", commands)}" : string.Empty);
        }

        private static IEnumerable<PropertyInfo> Properties(Type type)
            => type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0 && p.CanRead
                            && p.DeclaringType?.Assembly != typeof(MvxViewModel).Assembly)
                .GroupBy(p => p.Name)
                .Select(g => g.First())
                .OrderBy(p => p.Name, StringComparer.Ordinal);

        private static bool IsSimple(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                   || type == typeof(DateTime) || type == typeof(Uri) || type == typeof(TimeSpan);
        }

        private static object Read(object target, PropertyInfo property)
        {
            if (property == null)
                return null;
            try
            {
                return property.GetValue(target);
            }
            catch (Exception exception)
            {
                return $"!{(exception.InnerException ?? exception).GetType().Name}";
            }
        }

        private static string Format(object value)
        {
            var text = value?.ToString() ?? "null";
            text = text.Replace("\n", " ");
            return text.Length > 120 ? text.Substring(0, 117) + "..." : text;
        }
    }
}
