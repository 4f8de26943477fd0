using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.VideoLessons;
using DorraVex.Droid.Adapter;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Adapter.ViewHolders.VideoLessons;
using DorraVex.Droid.Views.Fragments.Abstractions;

namespace DorraVex.Droid.Views.Fragments.VideoLessons
{
    /// <summary>
    /// The video lessons opened from the side menu: one list of category headers and, under each
    /// expanded header, its videos. The expand-all button and the rows' taps are bound in the
    /// layouts; the headers are VideoCategoryViewHolder's.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true, fragmentHostViewType: typeof(SideMenuFragment))]
    [Register(nameof(VideoLessonsFragment))]
    public class VideoLessonsFragment : BaseFragmentTitled<VideoLessonsViewModel>
    {
        private MvxRecyclerView _recyclerView;

        public VideoLessonsFragment() : base(Resource.Layout.fragment_video_lessons)
        {
        }

        protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
        {
            base.DoOnViewCreated(view, savedInstanceState);

            _recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.video_lessons_recycler_view);
            _recyclerView.Adapter = new RecycleViewBindableAdapter(BindingContext);
            _recyclerView.ItemTemplateSelector = new TemplateSelector()
                .AddElement<VideoCategoryItem, VideoCategoryViewHolder>(Resource.Layout.item_video_category)
                .AddElement<VideoItem, CardViewHolder>(Resource.Layout.item_video_lesson);
        }
    }
}
