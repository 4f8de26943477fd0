/*
 * Base MvvmCross view model that gives subclasses the dialog, navigation and analytics services
 * plus navigation shortcuts. Each service property resolves from the IoC container on every read
 * and stores nothing. All the NavigateTo overloads forward to the navigation service. The
 * parameterless generic one goes through the Type overload and accepts only BasePageModel types.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using MvvmCross.Plugin.Messenger;
using DorraVex.Core.Services.Analytics;

namespace DorraVex.Core.ViewModels.Abstractions
{
    public class SimpleViewModel : MvxViewModel
    {
        public SimpleViewModel()
        {

        }
        protected IUserDialogs Dialog
        {
            get => Mvx.IoCProvider.Resolve<IUserDialogs>();
        }

        protected IMvxNavigationService NavigationService
        {
            get => Mvx.IoCProvider.Resolve<IMvxNavigationService>();
        }

        protected IAnalyticsService AnalyticsService
        {
            get => Mvx.IoCProvider.Resolve<IAnalyticsService>();
        }

        protected Task NavigateTo(IMvxViewModel viewModel, IMvxBundle bundle = null)
        {
            return NavigationService.Navigate(viewModel, bundle);
        }

        protected Task NavigateTo(Type viewModelType)
        {
            return NavigationService.Navigate(viewModelType);
        }

        protected Task NavigateTo<TViewModel>()
            where TViewModel : BasePageModel
        {
            return NavigateTo(typeof(TViewModel));
        }

        /// <summary>
        /// The constraint ties the target view model to the parameter type it receives in its own
        /// Prepare.
        /// </summary>
        protected Task NavigateTo<TViewModel, TParamter>(TParamter parameter)
            where TViewModel : IMvxViewModel<TParamter>
        {
            return NavigationService.Navigate<TViewModel, TParamter>(parameter);
        }
    }
}
