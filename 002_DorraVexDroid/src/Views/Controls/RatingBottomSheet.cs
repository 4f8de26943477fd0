/*
 * Shows a rating dialog, remembers the star value the user picks, and reports the outcome through
 * the MvvmCross messenger as an AppRatedMessage. Both close controls publish -1, the later button
 * publishes -2, and the rate button publishes the chosen star count, but only once it is above
 * zero. Each button handler resolves the messenger at click time, and the handlers except the rate
 * button with no rating then dismiss the dialog.
 */
using AndroidX.Core.View;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;

using MvvmCross;
using MvvmCross.Plugin.Messenger;

using System;
using DorraVex.Core.ViewModels.Messages;

namespace DorraVex.Droid.Views.Controls
{
    public class RatingBottomSheet : Dialog
    {
        /// <summary>
        /// Whole-star rating last reported by the rating bar; stays 0 until the user changes it.
        /// </summary>
        private int _rating;

        public RatingBottomSheet(Context context, int themeResId) : base(context, themeResId) {}
        protected RatingBottomSheet(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) {}
        protected RatingBottomSheet(Context context, bool cancelable, EventHandler cancelHandler) : base(context, cancelable, cancelHandler) {}
        protected RatingBottomSheet(Context context, bool cancelable, IDialogInterfaceOnCancelListener cancelListener) : base(context, cancelable, cancelListener) {}

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.rate);

            FindViewById(Resource.Id.close)
                .Click += CloseButtonClick;

            FindViewById(Resource.Id.ivClose)
                .Click += CloseButtonClick;

            FindViewById(Resource.Id.btLater)
                .Click += LaterButtonClick;

            FindViewById(Resource.Id.btRate)
                .Click += RateButtonClick;

            // Hides the status bar for this dialog's window, letting a swipe bring it back
            // temporarily.
            var windowInset = new WindowInsetsControllerCompat(Window, Window.DecorView);
            windowInset.SystemBarsBehavior = WindowInsetsControllerCompat.BehaviorShowTransientBarsBySwipe;
            windowInset.Hide(WindowInsetsCompat.Type.StatusBars());

            this.FindViewById<RatingBar>(Resource.Id.ratingBar)
                .RatingBarChange += RatingBar_RatingBarChange;
        }

        private void RatingBar_RatingBarChange(object sender, RatingBar.RatingBarChangeEventArgs e)
        {
            // The cast truncates fractional ratings, so 3.5 becomes 3 and 0.5 becomes 0, which the
            // rate button then ignores.
            _rating = (int) e.Rating;
        }

        void LaterButtonClick(object sender, EventArgs ev)
        {
            var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            // -2 marks "later", distinct from -1 for closing.
            messenger.Publish(new AppRatedMessage(this, -2));
            Dismiss();
        }

        void RateButtonClick(object sender, EventArgs ev)
        {
            // With no rating above zero the click does nothing and the dialog stays open.
            if (_rating > 0)
            {
                Dismiss();
                var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
                messenger.Publish(new AppRatedMessage(this, _rating));
            }
        }

        void CloseButtonClick(object sender, EventArgs ev)
        {
            var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            messenger.Publish(new AppRatedMessage(this, -1));
            Dismiss();
        }
    }
}
