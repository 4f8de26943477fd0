/*
 * Binds one row of a document tree, either a folder or a file, to its DocumentItemViewModel.
 * IsFile picks the row background and decides which of the other setters act. Folders get
 * expand/collapse and open/closed folder icons from IsExpanded, while files get a type icon from
 * FileType plus a download icon. The left icon is indented by nesting level, with files pulled
 * back one level, and all views are looked up in DoInit before BindData applies the bindings.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.DrawerLayout.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters.Attributes;
using DorraVex.Core.Converters;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.SearchResults.Object.Documents;
using DorraVex.Droid.Adapter.ViewHolders;
using Xamarin.Essentials;
using Color = Android.Graphics.Color;
using Exception = System.Exception;
using Fragment = AndroidX.Fragment.App.Fragment;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;
using FragmentTransaction = AndroidX.Fragment.App.FragmentTransaction;
using MvxFragment = MvvmCross.Platforms.Android.Presenters.Attributes.MvxFragmentPresentationAttribute;

namespace DorraVex.Droid.Views.Fragments.Object.Documents
{
    public class DocumentItemViewHolder : CardViewHolder
    {
        /// <summary>
        /// The left image shows the folder or file-type icon; the right image shows the
        /// expand/collapse or download icon.
        /// </summary>
        private ImageView _rightImageView;
        private ImageView _leftImageView;
        private ViewGroup _mainView;
        /// <summary>
        /// Gates the FileType and IsExpanded setters and the margin conversion.
        /// </summary>
        private bool _isFile;

        private bool _isExpanded;

        /// <summary>
        /// Write-only, and ignored for folders, so it must arrive after IsFile. Matching is exact
        /// and case-sensitive, so "PDF", ".pdf" or null fall to the generic icon.
        /// </summary>
        public string FileType
        {
            set
            {
                if (_isFile == false)
                {
                    return;
                }

                switch (value)
                {
                    case "xls":
                        _leftImageView.SetImageResource(Resource.Drawable.ic_file_excel);
                        break;
                    case "xlsx":
                        _leftImageView.SetImageResource(Resource.Drawable.ic_file_excelx);
                        break;
                    case "doc":
                        _leftImageView.SetImageResource(Resource.Drawable.ic_file_word);
                        break;
                    case "docx":
                        _leftImageView.SetImageResource(Resource.Drawable.ic_file_wordx);
                        break;
                    case "gif":
                        _leftImageView.SetImageResource(Resource.Drawable.ic_file_gif);
                        break;
                    case "png":
                        _leftImageView.SetImageResource(Resource.Drawable.ic_file_png);
                        break;
                    case "jpg":
                        _leftImageView.SetImageResource(Resource.Drawable.ic_file_jpg);
                        break;
                    case "jpeg":
                        _leftImageView.SetImageResource(Resource.Drawable.ic_file_jpeg);
                        break;
                    case "txt":
                        _leftImageView.SetImageResource(Resource.Drawable.ic_file_doc);
                        break;
                    case "pdf":
                        _leftImageView.SetImageResource(Resource.Drawable.ic_file_pdf);
                        break;
                    default:
                        _leftImageView.SetImageResource(Resource.Drawable.ic_file_other);
                        break;
                }

                // Every file, whatever its type, shows the download icon on the right.
                _rightImageView.SetImageResource(Resource.Drawable.ic_download);
            }
        }

        public bool IsFile
        {
            get => _isFile;
            set
            {
                _isFile = value;

                // Files get a light tinted background, folders plain white.
                _mainView.SetBackgroundColor(value ? Color.Rgb(242, 245, 249) : Color.White);
            }
        }

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                _isExpanded = value;

                // Files keep the icons FileType set; only folders swap icons on expand and
                // collapse.
                if (!_isFile)
                {
                    _rightImageView.SetImageResource(value ? Resource.Drawable.ic_collapse : Resource.Drawable.ic_expand);
                    _leftImageView.SetImageResource(value ? Resource.Drawable.ic_folder_opened : Resource.Drawable.ic_folder_closed);
                }
            }
        }

        public DocumentItemViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
        }

        /// <summary>
        /// Caches the three views that every setter writes to; a setter running before this would
        /// hit a null view.
        /// </summary>
        protected override void DoInit(View view)
        {
            base.DoInit(view);

            _rightImageView = view.FindViewById<ImageView>(Resource.Id.document_right_image_view);
            _leftImageView = view.FindViewById<ImageView>(Resource.Id.document_left_image_view);
            _mainView = view.FindViewById<ViewGroup>(Resource.Id.document_item_main_view);
        }

        public override void BindData()
        {
            base.BindData();

            var set = this.CreateBindingSet<DocumentItemViewHolder, DocumentItemViewModel>();

            // Binding order matters: IsFile is set first, since IsExpanded, the margin conversion and
            // FileType read it.
            set.Bind(this).For(v => v.IsFile).To(vm => vm.IsFile);
            set.Bind(this).For(v => v.IsExpanded).To(vm => vm.IsExpanded);
            // Indents 20 per nesting level, with files one level less. At NestingIndex 2, a file
            // gets (2-1)*20 = 20 and a folder 2*20 = 40; a file at level 0 gets -20.
            set.Bind(_leftImageView).For(v => v.BindMarginLeft()).To(vm => vm.NestingIndex).WithConversion(new BaseValueConverter<int, int>(arg => IsFile ? (arg - 1) * 20 : arg * 20));
            // Bound by name because FileType has no getter, which a property lambda would need.
            set.Bind(this).For(nameof(FileType)).To(vm => vm.FileType);

            set.Apply();
        }
    }
}
