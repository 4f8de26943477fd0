/*
 * Exposes NavigateToSectionScreen to page script in a WebView. The URL string it receives is
 * parsed and checked by the view model. An accepted URL starts navigation on a worker thread
 * without being awaited.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Java.Interop;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Droid.Controls.WebView
{
	public class DoubleGisJSInterface : Java.Lang.Object
	{
		private Context context;

		public IMapNavigate ViewModel { get; set; }

		public DoubleGisJSInterface(Context context)
		{
			this.context = context;
		}

		[Android.Webkit.JavascriptInterface]
		[Export("NavigateToSectionScreen")]
		public void NavigateToSectionScreen(string url)
		{
			if (ViewModel is not null)
			{
				// A malformed or relative string makes this constructor throw.
				var uri = new Uri(url);
				if (ViewModel.CheckNavigateUrl(uri))
				{
					Task.Run(async () =>
					{
						await ViewModel.NavigateToSectionScreen(uri);
					});
				}
			}
		}
	}
}
