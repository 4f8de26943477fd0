// Stand-in for MvvmCross's view-model layer: notify-property-changed base, view models and their
// lifecycle, bundles, the view-model locator, the application with its app start, and
// MvxObservableCollection.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Navigation.EventArguments;

namespace MvvmCross.Base
{
    /// <summary>
    /// There is no UI thread here: work meant for it runs on the caller.
    /// </summary>
    public abstract class MvxMainThreadDispatchingObject
    {
        protected void InvokeOnMainThread(Action action, bool maskExceptions = true)
        {
            try
            {
                action();
            }
            catch (Exception) when (maskExceptions)
            {
            }
        }

        protected Task InvokeOnMainThreadAsync(Action action, bool maskExceptions = true)
        {
            InvokeOnMainThread(action, maskExceptions);
            return Task.CompletedTask;
        }
    }
}

namespace MvvmCross.ViewModels
{
    public interface IMvxNotifyPropertyChanged : INotifyPropertyChanged
    {
        Task RaisePropertyChanged(string whichProperty);
    }

    public abstract class MvxNotifyPropertyChanged : Base.MvxMainThreadDispatchingObject, IMvxNotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public Task RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            return RaisePropertyChanged(((MemberExpression)body).Member.Name);
        }

        public virtual Task RaisePropertyChanged([CallerMemberName] string whichProperty = "")
            => RaisePropertyChanged(new PropertyChangedEventArgs(whichProperty));

        public virtual Task RaiseAllPropertiesChanged()
            => RaisePropertyChanged(new PropertyChangedEventArgs(string.Empty));

        public virtual Task RaisePropertyChanged(PropertyChangedEventArgs changedArgs)
        {
            // Handlers run at once on the calling thread here, while MvvmCross by default marshals
            // this event onto the UI thread.
            PropertyChanged?.Invoke(this, changedArgs);
            return Task.CompletedTask;
        }

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// The action runs after a change has been raised.
        /// </summary>
        protected virtual bool SetProperty<T>(ref T storage, T value, Action afterAction, [CallerMemberName] string propertyName = null)
        {
            if (!SetProperty(ref storage, value, propertyName))
                return false;
            afterAction?.Invoke();
            return true;
        }
    }

    public interface IMvxBundle
    {
        IDictionary<string, string> Data { get; }
    }

    public class MvxBundle : IMvxBundle
    {
        public MvxBundle(IDictionary<string, string> data = null)
        {
            Data = data ?? new Dictionary<string, string>();
        }

        public IDictionary<string, string> Data { get; }
    }

    public interface IMvxViewModel
    {
        void ViewCreated();
        void ViewAppearing();
        void ViewAppeared();
        void ViewDisappearing();
        void ViewDisappeared();
        void ViewDestroy(bool viewFinishing = true);
        void Init(IMvxBundle parameters);
        void ReloadState(IMvxBundle state);
        void SaveState(IMvxBundle state);
        void Prepare();
        Task Initialize();
        Task InitializeTask { get; set; }
    }

    public interface IMvxViewModel<in TParameter> : IMvxViewModel
    {
        void Prepare(TParameter parameter);
    }

    public interface IMvxViewModelResult<TResult> : IMvxViewModel
    {
        TaskCompletionSource<object> CloseCompletionSource { get; set; }
    }

    public interface IMvxViewModel<in TParameter, TResult> : IMvxViewModel<TParameter>, IMvxViewModelResult<TResult>
    {
    }

    public abstract class MvxViewModel : MvxNotifyPropertyChanged, IMvxViewModel
    {
        private Task _initializeTask;

        public virtual void ViewCreated() { }
        public virtual void ViewAppearing() { }
        public virtual void ViewAppeared() { }
        public virtual void ViewDisappearing() { }
        public virtual void ViewDisappeared() { }
        public virtual void ViewDestroy(bool viewFinishing = true) { }

        public void Init(IMvxBundle parameters) => InitFromBundle(parameters);
        public void ReloadState(IMvxBundle state) => ReloadFromBundle(state);
        public void SaveState(IMvxBundle state) => SaveStateToBundle(state);

        protected virtual void InitFromBundle(IMvxBundle parameters) { }
        protected virtual void ReloadFromBundle(IMvxBundle state) { }
        protected virtual void SaveStateToBundle(IMvxBundle bundle) { }

        public virtual void Prepare() { }

        public virtual Task Initialize() => Task.CompletedTask;

        public Task InitializeTask
        {
            get => _initializeTask;
            set => SetProperty(ref _initializeTask, value);
        }
    }

    public interface IMvxViewModelLocator
    {
        IMvxViewModel Load(Type viewModelType, IMvxBundle parameterValues, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs = null);
        IMvxViewModel<TParameter> Load<TParameter>(Type viewModelType, TParameter param, IMvxBundle parameterValues, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs = null);
        IMvxViewModel Reload(IMvxViewModel viewModel, IMvxBundle parameterValues, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs = null);
        IMvxViewModel<TParameter> Reload<TParameter>(IMvxViewModel<TParameter> viewModel, TParameter param, IMvxBundle parameterValues, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs = null);
    }

    /// <summary>
    /// Builds view models with constructor injection and runs Prepare then Initialize; the
    /// Initialize task is kept in InitializeTask.
    /// </summary>
    public class MvxDefaultViewModelLocator : IMvxViewModelLocator
    {
        public virtual IMvxViewModel Load(Type viewModelType, IMvxBundle parameterValues, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs = null)
            => Reload((IMvxViewModel)Mvx.IoCProvider.IoCConstruct(viewModelType), parameterValues, savedState, navigationArgs);

        public virtual IMvxViewModel<TParameter> Load<TParameter>(Type viewModelType, TParameter param, IMvxBundle parameterValues, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs = null)
            => Reload((IMvxViewModel<TParameter>)Mvx.IoCProvider.IoCConstruct(viewModelType), param, parameterValues, savedState, navigationArgs);

        public virtual IMvxViewModel Reload(IMvxViewModel viewModel, IMvxBundle parameterValues, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs = null)
        {
            RunLifecycle(viewModel, parameterValues, savedState, () => { });
            return viewModel;
        }

        public virtual IMvxViewModel<TParameter> Reload<TParameter>(IMvxViewModel<TParameter> viewModel, TParameter param, IMvxBundle parameterValues, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs = null)
        {
            RunLifecycle(viewModel, parameterValues, savedState, () => viewModel.Prepare(param));
            return viewModel;
        }

        private static void RunLifecycle(IMvxViewModel viewModel, IMvxBundle parameterValues, IMvxBundle savedState, Action prepare)
        {
            // Only the bundle hooks run here. MvvmCross's locator also calls a view model's public
            // Init and ReloadState methods by reflection and fills their arguments from the
            // bundle.
            viewModel.Init(parameterValues ?? new MvxBundle());
            if (savedState != null)
                viewModel.ReloadState(savedState);
            viewModel.Prepare();
            prepare();
            Task initialize;
            try
            {
                initialize = viewModel.Initialize();
            }
            catch (Exception exception)
            {
                initialize = Task.FromException(exception);
            }
            viewModel.InitializeTask = initialize;
        }
    }

    public interface IMvxViewModelLocatorCollection
    {
        IMvxViewModelLocator FindViewModelLocator();
    }

    public interface IMvxAppStart
    {
        Task StartAsync(object hint = null);
        bool IsStarted { get; }
    }

    public class MvxAppStart<TViewModel> : IMvxAppStart where TViewModel : IMvxViewModel
    {
        private readonly IMvxNavigationService _navigationService;

        public MvxAppStart(IMvxApplication application, IMvxNavigationService navigationService)
        {
            // The application argument is not kept, and StartAsync ignores its hint. MvvmCross's
            // app start runs the application's startup with the hint before it navigates to the
            // first view model.
            _navigationService = navigationService;
        }

        public bool IsStarted { get; private set; }

        public async Task StartAsync(object hint = null)
        {
            IsStarted = true;
            await _navigationService.Navigate<TViewModel>();
        }
    }

    public interface IMvxApplication : IMvxViewModelLocatorCollection
    {
        void Initialize();
    }

    public abstract class MvxApplication : IMvxApplication
    {
        private IMvxViewModelLocator _defaultLocator;

        public virtual void Initialize() { }

        public IMvxViewModelLocator FindViewModelLocator()
            => _defaultLocator ?? (_defaultLocator = CreateDefaultViewModelLocator());

        protected virtual IMvxViewModelLocator CreateDefaultViewModelLocator() => new MvxDefaultViewModelLocator();

        protected IEnumerable<Type> CreatableTypes() => GetType().Assembly.CreatableTypes();

        /// <summary>
        /// The start is built when it is first resolved, with the application and the
        /// navigation service registered by then.
        /// </summary>
        protected void RegisterAppStart<TViewModel>() where TViewModel : IMvxViewModel
            => Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMvxAppStart, MvxAppStart<TViewModel>>();
    }

    /// <summary>
    /// ObservableCollection with range operations that raise a single Reset.
    /// </summary>
    public class MvxObservableCollection<T> : ObservableCollection<T>
    {
        public MvxObservableCollection() { }

        public MvxObservableCollection(IEnumerable<T> items) : base(items ?? Enumerable.Empty<T>()) { }

        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items.ToList())
                Items.Add(item);
            RaiseReset();
        }

        public void ReplaceWith(IEnumerable<T> items)
        {
            var list = items.ToList();
            Items.Clear();
            foreach (var item in list)
                Items.Add(item);
            RaiseReset();
        }

        public void SwitchTo(IEnumerable<T> items) => ReplaceWith(items);

        public void RemoveItems(IEnumerable<T> items)
        {
            foreach (var item in items.ToList())
                Items.Remove(item);
            RaiseReset();
        }

        public void RemoveRange(int start, int count)
        {
            for (var i = 0; i < count; i++)
                Items.RemoveAt(start);
            RaiseReset();
        }

        private void RaiseReset()
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}

namespace MvvmCross.ViewModels
{
    /// <summary>
    /// Stores an object's public string-convertible properties in a bundle and reads them back.
    /// </summary>
    public static class MvxBundleExtensions
    {
        public static void Write(this IMvxBundle bundle, object toStore)
        {
            if (toStore == null)
                return;
            foreach (var property in toStore.GetType().GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
            {
                var value = property.GetValue(toStore);
                if (value == null || !IsSimple(property.PropertyType))
                    continue;
                bundle.Data[property.Name] = System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        public static T Read<T>(this IMvxBundle bundle) where T : new()
        {
            var result = new T();
            foreach (var property in typeof(T).GetProperties().Where(p => p.CanWrite && IsSimple(p.PropertyType)))
            {
                if (!bundle.Data.TryGetValue(property.Name, out var text))
                    continue;
                var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                var value = type.IsEnum ? Enum.Parse(type, text)
                    : System.Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
                property.SetValue(result, value);
            }
            return result;
        }

        private static bool IsSimple(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime);
        }
    }
}

namespace MvvmCross.Binding.Extensions
{
    public static class MvxEnumerableExtensions
    {
        public static int Count(this System.Collections.IEnumerable enumerable)
        {
            var count = 0;
            foreach (var unused in enumerable)
                count++;
            return count;
        }
    }
}
