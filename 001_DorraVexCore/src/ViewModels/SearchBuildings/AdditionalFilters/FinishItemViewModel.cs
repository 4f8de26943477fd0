using MvvmCross.Commands;
using DorraVex.Core.Data.Entity;

namespace DorraVex.Core.ViewModels.SearchBuildings.AdditionalFilters
{
    /// <summary>
    /// A finish option of the filter, keeping the finish it was made from.
    /// </summary>
    public class FinishItemViewModel : TextIdItemViewModel
    {
        public FinishItemViewModel(FinishEntity finish, IMvxCommand<TextIdItemViewModel> deleteCommand)
            : base(finish.Id.ToString(), finish.Name, deleteCommand)
        {
            Finish = finish;
        }

        public FinishEntity Finish { get; }

        /// <summary>
        /// The default option stands for "no finish preference".
        /// </summary>
        public bool IsDefault() => Finish.IsDefault();
    }
}
