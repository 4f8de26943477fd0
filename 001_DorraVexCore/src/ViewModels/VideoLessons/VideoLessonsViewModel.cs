/*
 * Shows video lessons as one flat expandable list in which each category row is followed directly
 * by its video rows while it is expanded. A category row toggles itself and calls back into the
 * list view model, which inserts or removes that category's video rows in Items and updates a
 * running count of expanded rows. Tapping a video row reports analytics, opens the video URL and
 * fires a rating trigger. Loading fetches categories and their videos, then expands every
 * category.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using MvvmCross.Binding.Extensions;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.DTO.VideoLessons;
using DorraVex.Core.Data.Managers.Interaction;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Interfaces;
using DorraVex.Core.Resources;
using DorraVex.Core.Services;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.Services.RatingService;
using DorraVex.Core.ViewModels.Abstractions;
using System.Threading.Tasks;
using MvvmCross;
using Xamarin.Essentials;


namespace DorraVex.Core.ViewModels.VideoLessons
{
    public class VideoCategoryItem : MvxViewModel, IExpandableListItem
	{
        /// <summary>
        /// Callback type for opening one video; each VideoItem receives the category's private
        /// handler of this type.
        /// </summary>
        public delegate Task ShowSectionDetailsAsync(VideoDto video);

        /// <summary>
        /// Built once in the constructor, and the same list is passed to the show and hide
        /// callbacks, so the rows removed are the same objects that were inserted.
        /// </summary>
        private List<VideoItem> _items;

        public string Title { get; }

        public VideoLessonsViewModel.ShowSectionDetailsAsync ShowSectionDetailsCommand { get; }
        public VideoLessonsViewModel.HideSectionDetailsAsync HideSectionDetailsCommand { get; }

        private bool isExpanded;
        public bool IsExpanded
        {
            get => isExpanded;
            set => SetProperty(ref isExpanded, value);
        }

        private ICommand _clickCommand;
        public ICommand ClickCommand => _clickCommand ?? (_clickCommand = new MvxCommand(OnClick));

        public VideoCategoryItem(IEnumerable<VideoDto> items, string title, VideoLessonsViewModel.ShowSectionDetailsAsync showSectionDetailsCommand, VideoLessonsViewModel.HideSectionDetailsAsync hideSectionDetailsCommand)
        {
            Title = title;
            _items = items.Select(item => new VideoItem(item, ShowSectionDetailsAsyncMethod)).ToList();
            ShowSectionDetailsCommand = showSectionDetailsCommand;
            HideSectionDetailsCommand = hideSectionDetailsCommand;
        }

        /// <summary>
        /// The Task returned by either callback is not awaited here.
        /// </summary>
        private void OnClick()
        {
            IsExpanded = !IsExpanded;
            if (IsExpanded)
            {
                ShowSectionDetailsCommand.Invoke(_items, this);
            }
            else
            {
                HideSectionDetailsCommand.Invoke(_items, this);
            }
        }

        /// <summary>
        /// Expand and Hide act only on a state change, so repeated calls never insert or remove a
        /// category's rows twice or skew the expanded-row count.
        /// </summary>
        public void Expand()
        {
            if (IsExpanded == false)
            {
                IsExpanded = true;
                ShowSectionDetailsCommand.Invoke(_items, this);
            }
        }

        public void Hide()
        {
            if (IsExpanded)
            {
                IsExpanded = false;
                HideSectionDetailsCommand.Invoke(_items, this);
            }
        }
        
        private async Task ShowSectionDetailsAsyncMethod(VideoDto video)
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_videoLessons_ShowVideo", new Dictionary<string, string>() { { video.Title, "1" } });
            // Opening the URL is moved onto a thread-pool task, and the rating trigger fires only
            // after that task completes.
            await Task.Run(() =>
            {
                Mvx.IoCProvider.Resolve<IPlatformAction>().OpenUrl(video.VideoUrl);
            });
            Mvx.IoCProvider.Resolve<IRatingService>().RateTriggerFire("lesson_watched", false);
           
        }
    }

	public class VideoItem : MvxViewModel, IExpandableListItem
	{
        public VideoCategoryItem.ShowSectionDetailsAsync ShowSectionDetailsCommand { get; }

		private VideoDto _entity;
        private ICommand _clickCommand;
        public ICommand ClickCommand => _clickCommand ?? (_clickCommand = new MvxAsyncCommand(_ => ShowSectionDetailsCommand.Invoke(_entity)));

        public string VideoTitle => _entity.Title;
        

        public VideoItem(VideoDto entity, VideoCategoryItem.ShowSectionDetailsAsync showSectionDetailsCommand)
        {
            _entity = entity;
            ShowSectionDetailsCommand = showSectionDetailsCommand;
        }

        /// <summary>
        /// Video rows have no children, so expanding or hiding them does nothing; this lets the
        /// list view model call Expand on every row.
        /// </summary>
        public void Expand() { }
        public void Hide() { }
    }


    public class VideoLessonsViewModel : BaseExpandableListModel
    {
        public delegate Task ShowSectionDetailsAsync(List<VideoItem> videoItems, VideoCategoryItem category);

        public delegate Task HideSectionDetailsAsync(List<VideoItem> videoItems, VideoCategoryItem category);
        private readonly IInteractionManager _interactionManager;

        public override string Title => AppStrings.VideoLessonsString;


        private async Task ShowSectionDetailsAsyncMethod(List<VideoItem> videoItems, VideoCategoryItem category)
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_videoLessons_OpenFolder", new Dictionary<string, string>() { { category.Title, "1" } });
            // Videos are inserted one by one right after the category row, keeping their original
            // order.
            var index = Items.IndexOf(category);
            foreach (var item in videoItems)
            {
                index++;
                Items.Insert(index, item);
            }

            // The count covers the category row plus its videos. With A (2 videos) and B (1),
            // after expanding both from a count of 0 it reaches 3 + 2 = 5, which equals
            // Items.Count, so everything is marked expanded.
            _expadedItems += videoItems.Count + 1;
            _allExpanded = Items.Count() == _expadedItems;

            await RaisePropertyChanged(nameof(ExpandButtonTitle));
        }

        private async Task HideSectionDetailsAsyncMethod(List<VideoItem> videoItems, VideoCategoryItem category)
        {
            var index = Items.IndexOf(category);
            index++;
            // Removing at the same index repeatedly deletes the rows that directly follow the
            // category, which works only because they were inserted there contiguously.
            for (int i = 0; i < videoItems.Count(); i++)
            {
                Items.RemoveAt(index);
            }

            _expadedItems -= videoItems.Count() + 1;
            _allExpanded = Items.Count() == _expadedItems;

            await RaisePropertyChanged(nameof(ExpandButtonTitle));
        }


        public VideoLessonsViewModel(IInteractionManager interactionManager)
        {
            _interactionManager = interactionManager;

            Items = new MvxObservableCollection<IExpandableListItem>();
        }

        public override Task Initialize()
            => LoadDataAsync();

        public override async Task LoadDataAsync()
        {
            if (Connectivity.NetworkAccess.HasConnection() == false)
            {
                // Without a connection the screen closes with an alert and nothing is loaded.
                await Dialog.CloseWithAlert(AppStrings.NoInternetConnectionMessage, CloseAsync);
                return;
            }

            Loading = true;

            var listCategories = await _interactionManager.GetListVideoCategories();
            var list = new List<VideoCategoryItem>();

            // Videos are requested one category at a time, in category order.
            foreach (var category in listCategories)
            {
                var items = await _interactionManager.GetVideosByCategory(category.Id);
                list.Add(
                    new VideoCategoryItem(items, category.Title, ShowSectionDetailsAsyncMethod, HideSectionDetailsAsyncMethod));
            }

            Items.Clear();
            Items.AddRange(list);

            // Set before expanding. Each category's expansion recomputes the flag, so it stays
            // true only if there are no categories or every row ends up counted.
            _allExpanded = true;

            // Items grows during this loop as categories insert their videos, and the loop bound
            // is re-read each pass, so it also visits the new video rows, whose Expand is a no-op.
            // [A,B] becomes [A,a1,a2,B,b1].
            for(int i = 0; i < Items.Count(); i++)
            {
                Items[i].Expand();
            }

            await RaisePropertyChanged(nameof(ExpandButtonTitle));
            Loading = false;
        }


        /// <summary>
        /// Adds an analytics report to the base class's expand-all handling.
        /// </summary>
        protected override void OnExpand()
        {
            base.OnExpand();
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_videoLessons_btn_ShowAll");
        }
    }
}
