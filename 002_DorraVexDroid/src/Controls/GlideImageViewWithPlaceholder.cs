/*
 * Shows an image through Glide, loaded from a URL set in ImageUrl or from Base64 text set in
 * Base64. Base64 text is decoded on a worker thread. The bytes are then posted back to the main
 * thread for Glide, and only while the hosting Activity is still alive.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Bumptech.Glide;
using Bumptech.Glide.Request;

namespace DorraVex.Droid.Controls
{
	public class GlideImageViewWithPlaceholder : ImageView
	{
		private const string Base64Meta = "data:image/jpeg;base64,";
		private string _imageUrl;
		private RequestOptions _requestOptions;

		private string _base64;

		public GlideImageViewWithPlaceholder(Context context) : base(context)
		{
			Initialize();
		}

		public GlideImageViewWithPlaceholder(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		public GlideImageViewWithPlaceholder(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		private void Initialize()
		{
			_requestOptions = new RequestOptions();
		}

		public bool ShowPlaceHolder { get; set; }

		public string ImageUrl
		{
			get => _imageUrl;
			set
			{
				_imageUrl = value;

				// A null or empty URL leaves the current image on screen; CenterInside and the
				// placeholder are applied to the shared options object.
				if (!string.IsNullOrEmpty(value) && value != null)
				{
					Glide.With(Context).Load(value).Apply(_requestOptions.CenterInside().Placeholder(Context.GetDrawable(Resource.Drawable.white_18))).Into(this);
				}
			}
		}

		public string Base64
		{
			get => _base64;
			set
			{
				_base64 = value;

				if (!string.IsNullOrEmpty(value))
				{
					// Only this JPEG data-URI prefix is removed; any other prefix is passed on to
					// the decoder unchanged.
					if (value.StartsWith(Base64Meta))
					{
						value = value.Remove(0, Base64Meta.Length);
					}

					Task.Run(() =>
					{
						var imageArray = Android.Util.Base64.Decode(value, Base64Flags.Default);
						Android.App.Application.SynchronizationContext.Post(_ =>
						{
							// Glide gets no request when the view is not hosted in an Activity, or
							// when that Activity is finishing or destroyed.
							if (SafeContext)
							{
								Glide.With(Context).AsBitmap().Load(imageArray).Apply((BaseRequestOptions)GetRequestOptions().DontAnimate_T()).Into(this);
							}

						}, null);
					});
				}
			}
		}

		protected bool SafeContext
		{
			get
			{
				return !(!(Context is Android.App.Activity activity) || (activity.IsFinishing || ((int)Android.OS.Build.VERSION.SdkInt > 17 && activity.IsDestroyed)));
			}
		}

		private RequestOptions GetRequestOptions()
		{
			// Base64 loads get fresh options each time, while URL loads reuse the shared
			// _requestOptions.
			return new RequestOptions();
		}
	}
}
