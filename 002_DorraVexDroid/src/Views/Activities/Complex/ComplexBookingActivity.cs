/*
 * Declares a portrait-only screen for the complex booking view model. It only passes its layout
 * resource to the titled base activity and adds no members of its own, so any view setup or
 * binding for this screen comes from that base class.
 */
using Android.App;
using AndroidX.RecyclerView.Widget;
using DK.Ostebaronen.Droid.ViewPagerIndicator;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding;
using DorraVex.Core.ViewModels.SearchResults.Complex;
using DorraVex.Droid.Adapter;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Views.Activities.Abstractions;
using DorraVex.Droid.Views.Controls;

namespace DorraVex.Droid.Views.Activities.Complex
{
    [Activity(ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/AppTheme")]
    public class ComplexBookingActivity : BaseActivityTitled<ComplexBookingViewModel>
    {
        public ComplexBookingActivity() : base(Resource.Layout.activity_complex_booking) { }
    }
}
