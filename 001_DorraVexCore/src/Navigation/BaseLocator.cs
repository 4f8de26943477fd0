/*
 * Lets a view model be reused instead of reinitialized when navigation carries cached bundle data.
 */
using System.Collections.Generic;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.ViewModels;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.Navigation
{
		public class BaseLocator : MvxDefaultViewModelLocator
	{
		/// <summary>
		/// When the parameter is a CacheBundle whose dictionary BasePageModel.TryLoadFromBundle
		/// accepts, the view model is returned as is; anything else goes through the default
		/// MvvmCross reload.
		/// </summary>
		public override IMvxViewModel<TParameter> Reload<TParameter>(IMvxViewModel<TParameter> viewModel, TParameter param, IMvxBundle parameterValues, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs)
		{
			if (param is CacheBundle cache && BasePageModel.TryLoadFromBundle(cache.Parameter, out _))
			{
				return viewModel;
			}
			return base.Reload(viewModel, param, parameterValues, savedState, navigationArgs);
		}
	}

    public class CacheBundle : MvxBundle
    {
        /// <summary>
        /// This is the same dictionary passed to the base bundle, kept as a public field for the
        /// reload check.
        /// </summary>
        public Dictionary<string, string> Parameter;

        public CacheBundle(Dictionary<string, string> parameter) : base(parameter)
        {
            this.Parameter = parameter;
        }
    }
}
