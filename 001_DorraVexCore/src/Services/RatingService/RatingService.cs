/*
 * Decides when to show the rating bottom sheet and handles the answer that comes back as an
 * AppRatedMessage. RateTriggerFire stores the trigger name and shows the sheet once the launch
 * count and a next-eligible date in preferences allow it. HandleRatingChanged reports analytics
 * tagged with that stored name. A close or later answer pushes the date further out, while a
 * rating marks the app rated, so later triggers stop unless checks are ignored.
 */
using System;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.Services.Dialogs;
using DorraVex.Core.ViewModels.Messages;
using DorraVex.Core.ViewModels.Rating;
using Xamarin.Essentials;
using System.Collections.Generic;

namespace DorraVex.Core.Services.RatingService
{
    public class RatingService : IRatingService
    {
        #region ctor

        public RatingService()
        {
            // The token is kept in a field so the messenger subscription lives as long as this
            // service does.
            _ratingChanged = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<AppRatedMessage>(HandleRatingChanged);
        }

        #endregion

        #region Private Fields

        private MvxSubscriptionToken _ratingChanged;
        /// <summary>
        /// Set by RateTriggerFire and used as an analytics key or value when the answer is handled.
        /// </summary>
        private string _triggerName;

        #endregion

        #region Private Methods
        private void HandleRatingChanged(AppRatedMessage msg)
        {
            // -1 means the close icon and -2 the later button; both return early so they skip the
            // branches below that mark the app rated.
            if (msg.Rating == -1)
            {
                Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("ratingcatcher_ShowPage_icon_Close", new Dictionary<string, string>
                {
                    { _triggerName,"1"}
                });
                CloseLaterButtonHandle(true);
                return;
            }

            if (msg.Rating == -2)
            {
                Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("ratingcatcher_ShowPage_btn_Later", new Dictionary<string, string>
                {
                    { _triggerName,"1"}
                });
                CloseLaterButtonHandle(false);
                return;
            }

            if (msg.Rating > 0)
            {
                Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("ratingcatcher_ShowPage_btn_Rate", new Dictionary<string, string>
                {
                    { _triggerName,"1"}
                });
                Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("ratingcatcher_ShowPage_icon_Stars", new Dictionary<string, string>
                {
                    { msg.Rating.ToString() ,_triggerName}
                });
            }

            // Any star count marks the app rated. Above 3 opens the store review, below 4 the
            // comment page instead.
            if (msg.Rating > 3)
            {
                Preferences.Set("AppRated", true);

                // The total of close and later dismissals so far is reported as how many prompts
                // came before a high rating.
                var closeButton = Preferences.Get("RatingScreenCloseButtonCountKey", 0);
                var laterButton = Preferences.Get("RatingScreenLaterButtonCountKey", 0);

                Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("ratingcatcher_Rate_time", new Dictionary<string, string>
                {
                    { (closeButton + laterButton).ToString(),"1"}
                });
                Mvx.IoCProvider.Resolve<IRequestReviewService>().RequestReview();
            }

            // A rating of 0 also lands here: no star analytics are sent, but the app is marked
            // rated and the comment page opens.
            if (msg.Rating < 4)
            {
                Preferences.Set("AppRated", true);
                Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<LeaveCommentViewModel, int>(msg.Rating);
            }
        }

        #endregion

        public void RateTriggerFire(string triggerName, bool ignoreCheck = false)
        {
            if (Preferences.Get("AppRated", false) && !ignoreCheck)
                return;

            // Holds the install date until the first dismissal, after which CloseLaterButtonHandle
            // stores the next date the prompt may appear.
            var date = Preferences.Get("InstallationDateKey", DateTime.MinValue);
            var launchCount = Preferences.Get("LaunchCountKey", 0);
            // TimeSpan.Days truncates, so a date less than a full day past still counts as
            // upcoming.
            var upcoming = (date - DateTime.Now).Days >= 0;

            // With ignoreCheck true, both gates are skipped and the sheet shows even after a
            // rating.
            if ((launchCount < 15 || date == DateTime.MinValue || upcoming) && !ignoreCheck)
                return;

            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("ratingcatcher_ShowPage_counter", new Dictionary<string, string>
            {
                { triggerName,"1" }
            });

            _triggerName = triggerName;
            Mvx.IoCProvider.Resolve<IBottomSheetService>().ShowRatingBottomSheet();
        }

        #region Local Data
        public void CloseLaterButtonHandle(bool closeButton)
        {
            var installation = Preferences.Get("InstallationDateKey", DateTime.MinValue);
            var pref = closeButton ? "RatingScreenCloseButtonCountKey" : "RatingScreenLaterButtonCountKey";

            var count = Preferences.Get(pref, 0);
            count = count + 1;
            Preferences.Set(pref, count);

            // Follows total dismissals: the first pushes the date 7 days out, the second 14, the
            // third a month, the fourth and fifth three months. From the sixth on it becomes
            // MaxValue, so the prompt then shows only with ignoreCheck.
            switch (Preferences.Get("RatingScreenCloseButtonCountKey", 0) + Preferences.Get("RatingScreenLaterButtonCountKey", 0))
            {
                case 1:
                    installation = DateTime.Today.AddDays(7);
                    break;
                case 2:
                    installation = DateTime.Today.AddDays(14);
                    break;
                case 3:
                    installation = DateTime.Today.AddMonths(1);
                    break;
                case 4:
                    installation = DateTime.Today.AddMonths(3);
                    break;
                case 5:
                    installation = DateTime.Today.AddMonths(3);
                    break;
                default:
                    installation = DateTime.MaxValue;
                    break;
            }
            Preferences.Set("InstallationDateKey", installation);
        }

        #endregion
    }
}
