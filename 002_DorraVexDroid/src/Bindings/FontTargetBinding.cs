/*
 * One-way MvvmCross binding that sets a TextView's typeface from a font-name string. It picks the
 * regular, medium or semibold font resource by substring and loads it through the top activity's
 * application context.
 */
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding;
using Android.Widget;
using AndroidX.Core.Content.Resources;
using MvvmCross;
using MvvmCross.Platforms.Android;
using Android.Graphics;

namespace DorraVex.Droid.Bindings
{
    public class FontTargetBinding : MvxTargetBinding<TextView, string>
    {
        public FontTargetBinding(TextView target) : base(target)
        {
        }

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        protected override void SetValue(string value)
        {
            var font = Resource.Font.ProximaNovaRegular;
            // The checks run in order, so the later match wins. "semibold" contains "bold", so it
            // first selects Medium and is then overwritten with SemiBold; any other string keeps
            // Regular.
            if (value.Contains("bold"))
            {
                font = Resource.Font.ProximaNovaMedium;
            }
            if (value.Contains("semibold"))
            {
                font = Resource.Font.ProximaNovaSemiBold;
            }
            Target.SetTypeface(ResourcesCompat.GetFont(Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity.ApplicationContext, font), TypefaceStyle.Normal);
        }
    }
}
