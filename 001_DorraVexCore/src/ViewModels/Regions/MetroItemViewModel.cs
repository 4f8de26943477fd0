using DorraVex.Core.Data.Entity;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.Regions
{
    /// <summary>
    /// A selectable list item for a metro station; its display text is the station's Name.
    /// </summary>
    public class MetroItemViewModel : SelectableFeedItemViewModel<MetroEntity>
    {
        #region Constructor

        public MetroItemViewModel(MetroEntity entity, bool isSelected)
            : base(entity, entity.Name, isSelected)
        {
        }

        #endregion Constructor
    }
}
