/*
 * Pairs a string key with a view model instance; both are read-only once constructed.
 */
using MvvmCross.ViewModels;

namespace DorraVex.Droid.Navigation
{
    public class ViewModelBundleCache
    {
        public string Key { get; }
        public IMvxViewModel ViewModel { get; }

        /// <summary>
        /// This constructor leaves Key and ViewModel null.
        /// </summary>
        public ViewModelBundleCache()
        {
        }

        public ViewModelBundleCache(string key, IMvxViewModel vm) : this()
        {
            Key = key;
            ViewModel = vm;
        }
    }
}
