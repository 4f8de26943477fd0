/*
 * Maps each item template id to the view holder type that displays it.
 */
using System;
using MvvmCross.DroidX.RecyclerView.ItemTemplates;

namespace DorraVex.Droid.Adapter.TemplateSelectors
{
    public interface ITemplateSelector : IMvxTemplateSelector
    {
        Type GetItemViewHolderType(int templateId);
    }
}
