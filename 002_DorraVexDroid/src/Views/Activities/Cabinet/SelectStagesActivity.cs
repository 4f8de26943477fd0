using Android.App;
using Android.Content.PM;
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
    public class SelectStagesActivity : ResettableSelectableListActivity<SelectStagesViewModel, StageItemViewModel>
    {
        protected override TemplateSelector GetTemplateSelector()
        {
            return new TemplateSelector()
                .AddElement<StageItemViewModel, SelectableStageViewHolder>(Resource.Layout.item_cabinet_deals_stage_selectable);
        }

        protected override void Reset() => ExecuteCommand(vm => vm.ResetCommand);
    }
}
