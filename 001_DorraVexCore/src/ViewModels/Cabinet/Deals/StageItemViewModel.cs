/*
 * Row for the stage picker: the stage text is passed as both of the first two base arguments, and
 * the row adds a dot color, a flag for the first row of its group, and the group key.
 */
namespace DorraVex.Core.ViewModels.Cabinet.Deals
{
    using DorraVex.Core.ViewModels.Abstractions;

    public class StageItemViewModel : SelectableFeedItemViewModel<string>
    {
        public StageItemViewModel(string option, bool isTitled, bool isSelected, string color, string title)
            : base(option, option, isSelected)
        {
            DotColorString = color;
            IsTitled = isTitled;
            Title = title;
        }

        /// <summary>
        /// Unlike the other two properties, this one has a public setter.
        /// </summary>
        public string DotColorString { get; set; }

        public bool IsTitled { get; }

        public string Title { get; }
    }
}
