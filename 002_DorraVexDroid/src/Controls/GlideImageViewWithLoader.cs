/*
 * Shows an image from a URL through Glide, with an animated red circular spinner as the
 * placeholder while the load runs. Each non-empty ImageUrl value builds a fresh spinner and fresh
 * centre-inside request options, so loads share no state.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using Bumptech.Glide;
using Bumptech.Glide.Request;
using AndroidX.SwipeRefreshLayout.Widget;

namespace DorraVex.Droid.Controls
{
    public class GlideImageViewWithLoader : ImageView
    {
        private string _imageUrl;

        public GlideImageViewWithLoader(Context context) : base(context)
        {
        }

        public GlideImageViewWithLoader(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public GlideImageViewWithLoader(Context context, IAttributeSet attrs, int defStyle) : base(context,
            attrs, defStyle)
        {
        }

        public string ImageUrl
        {
            get => _imageUrl;
            set
            {
                _imageUrl = value;
                // A null or empty value starts no load and leaves the previous image in place.
                if (string.IsNullOrEmpty(value))
                    return;
                var circularProgressDrawable = CreateCircleLoader();

                var requestOptions = new RequestOptions();

                requestOptions = requestOptions.CenterInside();
                Glide.With(Context).Load(value).Placeholder(circularProgressDrawable).Apply(requestOptions)
                     .Into(this);
            }
        }

        /// <summary>
        /// The spinner is started before Glide gets it, so it already animates while shown as the
        /// placeholder. StrokeWidth and CenterRadius are pixel values.
        /// </summary>
        private CircularProgressDrawable CreateCircleLoader()
        {
            var circularProgressDrawable = new CircularProgressDrawable(Context);
            circularProgressDrawable.StrokeWidth = 7f;
            circularProgressDrawable.CenterRadius = 30f;
            var redColor = new Color(252, 23, 51).ToArgb();
            circularProgressDrawable.SetColorSchemeColors(redColor);
            circularProgressDrawable.Start();
            return circularProgressDrawable;
        }
    }
}
