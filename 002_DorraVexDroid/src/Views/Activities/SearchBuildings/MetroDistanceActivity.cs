/*
 * Chooses a metro distance from a resettable list and adds an on-foot switch that the shared list
 * layout lacks. DoOnCreate creates the switch and inserts it next to the search card. DoBind binds
 * the switch both ways to ByFoot, and Reset hands off to the view model's ResetCommand.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.SearchBuildings.AdditionalFilters.MetroDistance;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Views.Activities.Base;

namespace DorraVex.Droid.Views.Activities.SearchBuildings
{
    [Activity(
        Theme = "@style/AppTheme",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class MetroDistanceActivity : ResettableSelectableListActivity<MetroDistanceViewModel, SelectableFeedItemViewModel>
    {
        /// <summary>
        /// Created in code in DoOnCreate rather than found in a layout.
        /// </summary>
        private Switch _byFootSwitch;

        protected override void DoOnCreate(Bundle bundle)
        {
            // Runs first; searchCardView is read only after it.
            base.DoOnCreate(bundle);

            // On foot or by transport, above the list: the list's layout is the one every
            // selection list shares.
            _byFootSwitch = new Switch(this) { Text = GetString(Resource.String.metro_by_foot) };
            ((ViewGroup)searchCardView.Parent).AddView(_byFootSwitch, 1);
        }

        protected override void DoBind()
        {
            base.DoBind();

            var set = this.CreateBindingSet<MetroDistanceActivity, MetroDistanceViewModel>();
            // Two-way: flipping the switch writes ByFoot, and a change of ByFoot in the view model
            // moves the switch.
            set.Bind(_byFootSwitch).For(v => v.Checked).To(vm => vm.ByFoot).TwoWay();
            set.Apply();
        }

        protected override TemplateSelector GetTemplateSelector()
        {
            // Rows use the non-generic SelectableFeedItemViewModel.
            return new TemplateSelector()
                .AddElement<SelectableFeedItemViewModel, SelectableFeedItemViewHolder>(Resource.Layout.selectable_feed_item_layout);
        }

        /// <summary>
        /// The base's reset hook runs the view model's ResetCommand.
        /// </summary>
        protected override void Reset() => ExecuteCommand(vm => vm.ResetCommand);
    }
}
