/*
 * Full-screen portrait activity that fills two text views with partly bold text built from
 * SpannableStrings. NoHistory keeps it out of the back stack once the user leaves it.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Widget;
using DorraVex.Core.ViewModels.Interaction;
using DorraVex.Droid.Views.Activities.Abstractions;

namespace DorraVex.Droid.Views.Activities.Interaction
{
    [Activity(
        Theme = "@style/Theme.AppCompat.Light.NoActionBar.FullScreen",
        NoHistory = true,
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class ShowroomsActivity : BaseActivity<ShowroomsViewModel>
    {
        public ShowroomsActivity() : base(Resource.Layout.activity_showrooms)
        {

        }

        protected override void DoOnCreate(Bundle? bundle)
        {
            base.DoOnCreate(bundle);
            
            TextView text1 = FindViewById<TextView>(Resource.Id.text1);

            string one = "12 - 34 - 567";
            string two = "Для записи на показ свяжитесь\nс менеджером по телефону ";

            var ss = new SpannableString(two + one);
            // The bold span starts where the prompt ends and runs to the end of the combined
            // string, so only the appended digits are bold. ExclusiveExclusive keeps text inserted
            // at either edge unbolded.
            ss.SetSpan(new StyleSpan(TypefaceStyle.Bold), two.Length, two.Length + one.Length, SpanTypes.ExclusiveExclusive);
            text1.TextFormatted = ss;

            TextView text2 = FindViewById<TextView>(Resource.Id.text2);

            one = "Мы доступны:\n\n";
            two = "9:00 - 20:00 в будние дни\n10:00 - 18:00  по выходным";
            ss = new SpannableString(one + two);
            // Here the heading comes first, so bold covers position 0 up to the heading's length,
            // including its two line breaks.
            ss.SetSpan(new StyleSpan(TypefaceStyle.Bold), 0, one.Length, SpanTypes.ExclusiveExclusive);
            text2.TextFormatted = ss;
        }
    }
}
