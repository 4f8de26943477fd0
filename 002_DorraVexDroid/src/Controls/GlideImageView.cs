/*
 * Displays images in an ImageView through Glide, from either a URL or a base64 string. Setting
 * ImageUrl starts a Glide load at once on the calling thread, with centre-inside scaling. Setting
 * Base64 decodes the text to bytes on a thread-pool task. It then posts back to the application's
 * synchronization context, where the bytes load as a bitmap only if the view's activity is still
 * usable and the property still holds the same value.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Widget;
using Bumptech.Glide;
using Bumptech.Glide.Request;

namespace DorraVex.Droid.Controls
{
    public class GlideImageView : ImageView
    {
        /// <summary>
        /// Prefix of a JPEG data URI. Only this exact prefix is stripped before decoding, so other
        /// data URI prefixes reach the decoder unchanged.
        /// </summary>
        private const string Base64Meta = "data:image/jpeg;base64,";

        private string _imageUrl;
        private RequestOptions _requestOptions;
        private string _base64;

        /// <summary>
        /// True only when the view sits in an Activity that is not finishing and, above API 17, is
        /// not destroyed. The Base64 path checks it before handing the bitmap to Glide.
        /// </summary>
        protected bool SafeContext => Context is Activity activity && !activity.IsFinishing &&
                                      (Build.VERSION.SdkInt <= BuildVersionCodes.JellyBeanMr1 ||
                                       !activity.IsDestroyed);

        public GlideImageView(Context context) : base(context)
        {
            Initialize();
        }

        public GlideImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public GlideImageView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            // This one options object is reused by every ImageUrl load.
            _requestOptions = new RequestOptions();
        }

        public bool ShowPlaceHolder { get; set; }

        public string ImageUrl
        {
            get => _imageUrl;
            set
            {
                _imageUrl = value;
                // A null or empty URL is stored but starts no load, so the view keeps whatever it
                // showed before.
                if (!string.IsNullOrEmpty(value) && value != null)
                    Glide.With(Context).Load(value).Apply(_requestOptions.CenterInside()).Into(this);
            }
        }

        public string Base64
        {
            get => _base64;
            set
            {
                _base64 = value;
                // Captures the value as set, before the prefix is stripped, so the posted callback
                // can tell whether a newer value arrived meanwhile.
                var requested = value;
                if (!string.IsNullOrEmpty(value))
                {
                    if (value.StartsWith(Base64Meta))
                        value = value.Remove(0, Base64Meta.Length);
                    Task.Run(() =>
                             {
                                 // Decoding runs off the UI thread, and the result is posted back
                                 // because Glide's Into must run on the main thread.
                                 var imageArray = Android.Util.Base64.Decode(value, Base64Flags.Default);
                                 Application.SynchronizationContext.Post(_ =>
                                                                         {
                                                                             // Example: if A is set and then B is set quickly,
                                                                             // and A's decode finishes last, requested is A but
                                                                             // _base64 is B. A is dropped and B's image stays.
                                                                             if (SafeContext && requested == _base64)
                                                                                 Glide.With(Context)
                                                                                      .AsBitmap()
                                                                                      .Load(imageArray)
                                                                                      .Apply(GetRequestOptions()
                                                                                              .DontAnimate())
                                                                                      .Into(this);
                                                                         }, null);
                             });
                }
            }
        }

        private RequestOptions GetRequestOptions()
        {
            var requestOptions = new RequestOptions();

            return requestOptions;
        }
    }
}
