// Stand-in for PDFViewAndroid (Xamarin.PdfView.Android): declarations only, for the Droid code's
// compile; nothing here runs.
using Android.Content;
using Android.Widget;

namespace PDFViewAndroid
{
    public class PDFView : FrameLayout
    {
        public PDFView(Context context) : base(context) { }
        public Configurator FromFile(string path) => null;

        public class Configurator : Java.Lang.Object
        {
            public Configurator FromAsset(string assetName) => this;
            public void Show() { }
        }
    }
}
