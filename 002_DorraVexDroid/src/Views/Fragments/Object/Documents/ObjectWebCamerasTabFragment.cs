/*
 * Shows ObjectWebCamerasTab as one page of fragment_object_child_view_pager inside ObjectActivity.
 * The tab title comes from the presentation attribute and the layout from
 * fragment_object_web_cameras_tab.
 */
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters.Attributes;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.SearchResults.Object;
using DorraVex.Droid.Views.Activities.Object;
using DorraVex.Droid.Views.Fragments.Abstractions;

namespace DorraVex.Droid.Views.Fragments.Object.Documents
{
	[MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.fragment_object_child_view_pager, FragmentHostViewType = typeof(ObjectActivity), Title = "ВЕБ-КАМЕРА")]
	public class ObjectWebCamerasTabFragment : BaseFragment<ObjectWebCamerasTab>
	{
		public ObjectWebCamerasTabFragment() : base(Resource.Layout.fragment_object_web_cameras_tab)
		{
		}
	}
}
