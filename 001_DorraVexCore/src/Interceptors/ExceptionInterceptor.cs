/*
 * Runs an async action and turns its exceptions into user alerts, returning true only when the
 * action completes without throwing.
 */
using System;
using System.Security.Authentication;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microsoft.AppCenter.Crashes;
using MvvmCross;
using MvvmCross.Navigation;
using DorraVex.Core.Exceptions;
using DorraVex.Core.ViewModels.Login;

namespace DorraVex.Core.Interceptors
{
    public static class ExceptionInterceptor
	{
		private static readonly IUserDialogs _dialogs;
		private static readonly IMvxNavigationService _navigationService;
		
		/// <summary>
		/// Dialogs and navigation are resolved once from the MvvmCross container on first use of
		/// the class, so the container must be set up before Intercept is first called.
		/// </summary>
		static ExceptionInterceptor()
		{
			_dialogs = Mvx.IoCProvider.Resolve<IUserDialogs>();
			_navigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
		}
		
        public static async Task<bool> Intercept(Func<Task> expression)
        {
			try
			{
				await expression();
				return true;
			}
			catch (AuthenticationException e)
			{
				await _dialogs.AlertAsync(e.Message, okText: "ОК");
				// After the alert, an authentication failure sends the user to the login screen.
				await _navigationService.Navigate<LoginViewModel>();
			}
			catch (BadResponceException e)
			{
				await _dialogs.AlertAsync(e.Message, okText: "ОК");
			}
			catch (TaskCanceledException)
			{
				// Timeout!!!
			}
			catch (Exception e)
			{
				// Any other exception is reported to App Center Crashes and the user sees a
				// generic error alert. This catch must stay last so the specific handlers above
				// still receive their exceptions.
				Crashes.TrackError(e);
				await _dialogs.AlertAsync("Произошла ошибка.", okText: "ОК");
			}
			return false;
		}
	}
}
