/*
 * Shows one flat in the search results, bound to a FlatItemViewModel. BindData puts FlatImage in
 * the cached image, routes StatusColorRGB through the IndicatorColor property, and lets a tap on
 * the card run ShowDetailsCommand. IndicatorColor turns the comma-separated RGB text into a solid
 * background colour for the indicator that DoInit found and rounded. BindData and the setter both
 * depend on the views DoInit assigns, so DoInit must come first.
 */
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using FFImageLoading.Cross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;
using DorraVex.Core.Converters;
using DorraVex.Core.ViewModels.SearchResults;
using DorraVex.Droid.Extensions;

namespace DorraVex.Droid.Adapter.ViewHolders
{
    public class SearchFlatItemViewHolder : CardViewHolder
    {
        private readonly View view;

        private MvxCachedImageView apartmentImageView;
        private View statusIndicatorView;

        private string _indicatorColor;
        public string IndicatorColor 
        { 
            get => _indicatorColor;
            set
            { 
                _indicatorColor = value;
                // A null value skips the colour change, so the indicator keeps its earlier
                // background.
                if (value != null)
                {
                    // Needs at least three comma-separated integers: "200,30,30" becomes
                    // Color.Rgb(200, 30, 30). Extra parts are ignored, and a short or non-numeric
                    // value throws during the parse.
                    this.statusIndicatorView.SetBackgroundColor(Color.Rgb(int.Parse(value.Split(',')[0]), int.Parse(value.Split(',')[1]), int.Parse(value.Split(',')[2])));
                }
            }
        }

        public SearchFlatItemViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
            this.view = view;
        }

        public override void BindData()
        {
            base.BindData();

            var bindingSet = this.CreateBindingSet<SearchFlatItemViewHolder, FlatItemViewModel>();
            bindingSet.Bind(apartmentImageView)
                .For("ImageViewAsyncUrl")
                .To(vm => vm.FlatImage);

            bindingSet.Bind(this)
                .For(v => v.IndicatorColor)
                .To(vm => vm.StatusColorRGB);

            bindingSet.Bind(view)
                .For(v => v.BindClick())
                .To(vm => vm.ShowDetailsCommand);

            bindingSet.Apply();
        }
            
        protected override void DoInit(View view)
        {
            base.DoInit(view);
            apartmentImageView = view.FindViewById<MvxCachedImageView>(Resource.Id.iv_photo);
            statusIndicatorView = view.FindViewById<View>(Resource.Id.rview_status_indicator);

            var cornerSize = Android.App.Application.Context.DpToPx(2);
            this.statusIndicatorView.SetRoundedCorners(cornerSize);
        }
    }
}
