/*
 * Hosts the developer trade information text screen as a portrait activity. It reuses the booking
 * layout, and only the view model type differs from the booking activity.
 */
using Android.App;
using Android.Content.PM;
using DorraVex.Core.ViewModels.Developers.Information;
using DorraVex.Droid.Views.Activities.Abstractions;

namespace DorraVex.Droid.Views.Activities.Developers
{
	[Activity(
		Theme = "@style/AppTheme",
		ScreenOrientation = ScreenOrientation.Portrait)]
	public class DeveloperTradeInformationActivity : BaseActivityTitled<DeveloperTradeInformationTextViewModel>
	{
		public DeveloperTradeInformationActivity() : base(Resource.Layout.developer_booking_layout)
		{
		}
	}
}
