/*
 * Binds one memo row of the mortgage memos lists; a row is a downloadable file, a bank with an
 * image, or a section that expands. Flags bound from MemoItemViewModel decide which views are
 * shown and which right-hand icon appears. FileType and LeftImageUrl act only when IsFile or
 * IsBank is already true. DoInit looks up the views that all the setters use, so it has to run
 * before BindData applies the bindings.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using ImageViews.Photo;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Xamarin.Essentials;
using DorraVex.Core.ViewModels.MortgageSection.Memos;
using DorraVex.Droid.Adapter.ViewHolders;
using Bumptech.Glide;
using Bumptech.Glide.Request;
using AndroidX.Core.Content;

namespace DorraVex.Droid.Views.Fragments.MortgageSection.Memos
{
	public class MemoItemViewHolder : CardViewHolder
	{
		private ImageView _rightImageView, _leftImageView;
		private View _marginView;
		private PhotoViewAttacher photoViewAttacher;

		#region backing Fields

		private bool _isFile;
		private bool _isBank;
		private bool _isSection;
		private bool isExpanded;

		#endregion backing Fields

		public MemoItemViewHolder(View view, IMvxAndroidBindingContext context)
			: base(view, context)
		{ }

		/// <summary>
		/// Write-only binding target. For bank rows it centers the image, attaches a
		/// PhotoViewAttacher for zooming and queues the Glide load on the main thread; for any
		/// other row the URL is ignored.
		/// </summary>
		public string LeftImageUrl
		{
			set
			{
				if (IsBank)
				{
					_leftImageView.SetScaleType(ImageView.ScaleType.Center);
					photoViewAttacher = new PhotoViewAttacher(_leftImageView);
					MainThread.BeginInvokeOnMainThread(() =>
					{
						Glide.With(_leftImageView.Context)
							.Load(value)
							.Apply(new RequestOptions()
								.FitCenter()
								.Format(Bumptech.Glide.Load.DecodeFormat.PreferArgb8888)
								.Override(int.MinValue))
							.Into(_leftImageView);
					});

					photoViewAttacher.Update();
				}
			}
		}

		public string FileType
		{
			set
			{
				if (IsFile)
				{
					_leftImageView.SetScaleType(ImageView.ScaleType.CenterInside);
					// The match is exact and case-sensitive: "pdf" gives the pdf icon, while
					// "PDF", null or any other value gives icon_file_unknown.
					int id = value switch
					{
						"xls" => Resource.Drawable.icon_file_xls,
						"xlsx" => Resource.Drawable.icon_file_xlsx,
						"doc" => Resource.Drawable.icon_file_doc,
						"docx" => Resource.Drawable.icon_file_docx,
						"gif" => Resource.Drawable.icon_file_gif,
						"png" => Resource.Drawable.icon_file_png,
						"jpg" => Resource.Drawable.icon_file_jpg,
						"jpeg" => Resource.Drawable.icon_file_jpeg,
						"txt" => Resource.Drawable.icon_file_txt,
						"pdf" => Resource.Drawable.icon_file_pdf,
						_ => Resource.Drawable.icon_file_unknown,
					};
					_leftImageView.SetImageResource(id);
				}
			}
		}

		/// <summary>
		/// File rows always show the download icon; other rows show an up or down chevron taken
		/// from the current IsExpanded value.
		/// </summary>
		public bool IsFile
		{
			get => _isFile;
			set
			{
				_isFile = value;
				if (value)
				{
					_leftImageView.Visibility = ViewStates.Visible;
					_marginView.Visibility = ViewStates.Visible;
					_rightImageView.SetImageResource(Resource.Drawable.mortgage_memos_download);
				}
				else
				{
					_rightImageView.SetImageResource(IsExpanded ? Resource.Drawable.icon_chevron_up : Resource.Drawable.icon_chevron_down);
				}
			}
		}

		public bool IsBank
		{
			get => _isBank;
			set
			{
				_isBank = value;
				if (value)
				{
					_leftImageView.Visibility = ViewStates.Visible;
					_marginView.Visibility = ViewStates.Gone;
				}
			}
		}

		public bool IsSection
		{
			get => _isSection;
			set
			{
				_isSection = value;
				if (value)
				{
					_leftImageView.Visibility = ViewStates.Gone;
					_marginView.Visibility = ViewStates.Gone;
				}
			}
		}

		public bool IsExpanded
		{
			get => isExpanded;
			set
			{
				isExpanded = value;
				// Skipped for file rows, so expanding never replaces their download icon.
				if (!_isFile)
				{
					_rightImageView.SetImageResource(value ? Resource.Drawable.icon_chevron_up : Resource.Drawable.icon_chevron_down);
				}
			}
		}

		protected override void DoInit(View view)
		{
			base.DoInit(view);
			_rightImageView = view.FindViewById<ImageView>(Resource.Id.rightImageView);
			_leftImageView = view.FindViewById<ImageView>(Resource.Id.leftImageView);
			_marginView = view.FindViewById<View>(Resource.Id.marginView);
		}

		public override void BindData()
		{
			base.BindData();

			// The flags are bound before FileType and LeftImageUrl, because those setters read
			// IsFile and IsBank; a value that arrives while its flag is still false is dropped.
			var bindingSet = this.CreateBindingSet<MemoItemViewHolder, MemoItemViewModel>();

			bindingSet.Bind(this).For(v => v.IsExpanded).To(vm => vm.IsExpanded);
			bindingSet.Bind(this).For(v => v.IsFile).To(vm => vm.IsFile);
			bindingSet.Bind(this).For(v => v.IsBank).To(vm => vm.IsBank);
			bindingSet.Bind(this).For(v => v.IsSection).To(vm => vm.IsSection);
			bindingSet.Bind(this).For(nameof(FileType)).To(vm => vm.FileType);
			bindingSet.Bind(this).For(nameof(LeftImageUrl)).To(vm => vm.Url);

			bindingSet.Apply();
		}
	}
}
