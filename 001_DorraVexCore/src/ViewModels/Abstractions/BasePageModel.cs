/*
 * Supplies shared page behaviour: close and load commands, a loading flag that notifies bindings
 * on the main thread, and empty subscribe hooks for subclasses. It also lets a live page instance
 * be navigated to again. ViewFromCache stores a weak reference to the instance under its Guid and
 * passes that Guid in a CacheBundle. TryLoadFromBundle later turns the bundle back into the same
 * instance, provided it has not been collected.
 */
using MvvmCross.Commands;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using DorraVex.Core.Commands;
using DorraVex.Core.Navigation;

namespace DorraVex.Core.ViewModels.Abstractions
{
    public abstract class BasePageModel : SimpleViewModel,
            IMvxViewModel<CacheBundle>
    {
        public IMvxAsyncCommand CloseCommand { get; }

        public ISafeAsyncCommand LoadDataCommand { get; }
        public virtual string Title { get; set; }
        public virtual string Subtitle { get; set; }

        public object SaveBundle { get; set; }

        protected BasePageModel()
        {
            CloseCommand = new MvxAsyncCommand(CloseAsync);
            // LoadDataCommand wraps the virtual LoadDataAsync, so overrides such as the feed
            // loader run through it.
            LoadDataCommand = new SafeAsyncCommand(LoadDataAsync);
        }
   
        public virtual void DoSubscribe()
        {

        }


        public virtual void DoUnsubscribe()
        {

        }

        public virtual async Task CloseAsync()
        {
            await NavigationService.Close(this);
        }

        private bool _loading;

        public virtual bool Loading
        {
            get => _loading;
            set
            {
                _loading = value;
                InvokeOnMainThread(() => RaisePropertyChanged(() => Loading), true);
            }
        }


        public virtual async Task LoadDataAsync()
        {
            await Task.Yield(); //To load data async after simple model created
        }








        /// <summary>
        /// Process-wide map from page id to page. Weak references let pages be collected. Entries
        /// are only ever added, so a collected page leaves behind a key whose lookup yields null.
        /// </summary>
        private static readonly Dictionary<Guid, WeakReference> ViewModelCache =
            new Dictionary<Guid, WeakReference>();

        private const string BUNDLE_CACHE_PARAM_ID = "BaseViewModel_ID";
        private Guid VmId = Guid.NewGuid();

        public static bool TryLoadFromBundle(Dictionary<string, string> param,
            out IMvxViewModel viewModel)
        {
            if (param != null && param.ContainsKey(BUNDLE_CACHE_PARAM_ID))
            {
                // Guid.Parse throws a FormatException if the stored value is not a Guid string.
                var pass = Guid.Parse(param[BUNDLE_CACHE_PARAM_ID]);
                viewModel = TryLoadFromCache(pass);
            }
            else
            {
                viewModel = null;
            }

            return viewModel != null;
        }

        private static IMvxViewModel TryLoadFromCache(Guid Id)
        {
            if (ViewModelCache.ContainsKey(Id))
                try
                {
                    var weakRef = ViewModelCache[Id];
                    // Target is read only while the referenced page is still alive; any exception
                    // here ends in a null result.
                    if (weakRef.IsAlive)
                        return (IMvxViewModel)weakRef.Target;
                }
                catch (Exception e)
                {
                }

            return null;
        }

        public async Task ViewFromCache()
        {
            // Registering before navigating ensures the id in the bundle resolves to this
            // instance.
            ViewModelCache[VmId] = new WeakReference(this);
            var features = new Dictionary<string, string>();
            features.Add(BUNDLE_CACHE_PARAM_ID, VmId.ToString());
            await NavigationService.Navigate(this, new CacheBundle(features));
        }


        public void Prepare(CacheBundle parameter)
        {
        }
    }
}
