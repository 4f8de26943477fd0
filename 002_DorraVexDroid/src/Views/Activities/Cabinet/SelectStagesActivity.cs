using Android.App;
using Android.Content.PM;
using Android.Views;
using DorraVex.Core.ViewModels.Cabinet.Deals;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders.Cabinet;
using DorraVex.Droid.Views.Activities.Base;

namespace DorraVex.Droid.Views.Activities.Cabinet
{
    /// <summary>
    /// Picks the stages the deal list is filtered by, grouped under their stage titles. The list and
    /// the apply button come from its base; the toolbar's reset item runs ResetCommand.
    /// </summary>
    [Activity(
        Theme = "@style/AppTheme",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class SelectStagesActivity : BaseSelectableListActivity<SelectStagesViewModel, StageItemViewModel>
    {
        protected override TemplateSelector GetTemplateSelector()
        {
            return new TemplateSelector()
                .AddElement<StageItemViewModel, SelectableStageViewHolder>(Resource.Layout.item_cabinet_deals_stage_selectable);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_reset, menu);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_item_reset)
            {
                ExecuteCommand(vm => vm.ResetCommand);
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
