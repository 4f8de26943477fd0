/*
 * Mortgage section menu page that exposes one command per entry. The bank-terms and single-form
 * commands fetch a document address from the cabinet manager and open it in the document viewer,
 * showing any error as an alert. The FAQ and memo commands navigate to their pages. Every command
 * except the calculator first reports an analytics event.
 */
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using DorraVex.Core.Data.Managers.Cabinet;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.Extensions;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.MortgageSection.FAQ;
using DorraVex.Core.ViewModels.MortgageSection.Memos;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.ViewModels.SearchResults.Object.Documents;
using DorraVex.Core.ViewModels.MortgageCalculator;
using System;

namespace DorraVex.Core.ViewModels.MortgageSection
{
	public class MortgageMainViewModel : BasePageModel
	{
		public override string Title => AppStrings.MortgageString;

		public IMvxCommand BankTermsCmd { get; }
		public IMvxCommand PNFormCmd { get; }
		public IMvxAsyncCommand FAQCmd { get; }
		public IMvxAsyncCommand MemoCmd { get; }
		public IMvxAsyncCommand CalculatorCmd { get; }

		public MortgageMainViewModel()
		{
			// Services are resolved through the IoC container when a command runs, so the
			// constructor takes no dependencies.
			BankTermsCmd = new MvxAsyncCommand(LoadBanksForm);
			PNFormCmd = new MvxAsyncCommand(LoadPNForm);
			FAQCmd = new MvxAsyncCommand(FaqExecute);
			MemoCmd = new MvxAsyncCommand(MemoExecute);
			CalculatorCmd = new MvxAsyncCommand(CalcExecute);
		}

		async Task LoadPNForm()
		{
			Mvx.IoCProvider
				.Resolve<IAnalyticsService>()
				.Report("menu_mortgage_UnifiedForm");
			// Loading is cleared after the catch, so it is reset whether the request succeeds,
			// returns nothing or throws.
			Loading = true;
			try
			{
				var result = await Mvx.IoCProvider.Resolve<ICabinetManager>().GetSingleFormPn();
				// A null or empty result skips navigation without any message.
				if (result.IsNotNullNorEmpty())
				{
					// The shown file name is the last segment after '/': "a/b/terms.pdf" gives
					// "terms.pdf". The full string is passed as the source.
					await NavigateTo<OpenDocumentViewModel,
						DocumentNavigationArgs>(new DocumentNavigationArgs(
						result.Split('/').LastOrDefault(), result));
				}
			}
			catch (System.Exception ex)
			{
				 Dialog.Alert(ex.Message, null, "ОК");
			}
			Loading = false;
		}
		async Task LoadBanksForm()
		{
			Mvx.IoCProvider
				.Resolve<IAnalyticsService>()
				.Report("menu_mortgage_ConditionBanks");
			Loading = true;
			try
			{
				var result = await Mvx.IoCProvider.Resolve<ICabinetManager>().GetBanksTerms();
				if (result.IsNotNullNorEmpty())
				{
					await NavigateTo<OpenDocumentViewModel,
						DocumentNavigationArgs>(new DocumentNavigationArgs(
						result.Split('/').LastOrDefault(), result));
				}
			}
			catch (System.Exception ex)
			{
				 Dialog.Alert(ex.Message, null, "ОК");
			}
			Loading = false;
		}
		Task FaqExecute()
		{
			Mvx.IoCProvider
				.Resolve<IAnalyticsService>()
				.Report("menu_mortgage_Faq");
			return NavigateTo<FAQViewModel>();
		}

		Task MemoExecute()
		{
			Mvx.IoCProvider
				.Resolve<IAnalyticsService>()
				.Report("menu_mortgage_Memos");
			return NavigateTo<MemosViewModel>();
		}

		Task CalcExecute()
		{
			return NavigateTo<MortgageCalculatorViewModel>();
		}
	}
}
