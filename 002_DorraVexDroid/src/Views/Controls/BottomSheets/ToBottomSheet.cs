using System;
using Android.Content;
using Android.OS;
using Android.Views;

namespace DorraVex.Droid.Views.Controls.BottomSheets
{
    /// <summary>
    /// An "up to" filter, such as the floors in the building: the "from – to" sheet with only its
    /// upper bound. Apply hands the bound to returnResult and Reset hands 0, the bound not set.
    /// </summary>
    public class ToBottomSheet : FromToBottomSheet
    {
        /// <param name="note">A line under the title; none when null.</param>
        /// <param name="formatNumbers">Whether the digits are grouped by thousands as typed.</param>
        public ToBottomSheet(Context context, int themeResId, string title, int to, Action<int> returnResult,
            string note, bool formatNumbers)
            : base(context, themeResId, title, 0, to, (from, upTo) => returnResult?.Invoke(upTo), note, formatNumbers)
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            FindViewById(Resource.Id.from_to_from_edit_text).Visibility = ViewStates.Gone;
        }
    }
}
