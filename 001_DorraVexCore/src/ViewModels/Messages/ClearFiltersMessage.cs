/*
 * Messenger message carrying a tab index; unlike most payloads here, TabIndex stays settable after
 * construction.
 */
using MvvmCross.Plugin.Messenger;

namespace DorraVex.Core.ViewModels.Messages
{
    public class ClearFiltersMessage : MvxMessage
    {
        public ClearFiltersMessage(object sender, int tabIndex)
            : base(sender)
        {
            TabIndex = tabIndex;
        }

        public int TabIndex { get; set; }
    }
}
