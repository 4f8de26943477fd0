using DorraVex.Core.Data.Entity;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.LifeComplexes
{
    /// <summary>
    /// A selectable list item for a residential complex; its display text is the complex's Name.
    /// </summary>
    public class LifeComplexItemViewModel : SelectableFeedItemViewModel<LifeComplexEntity>
    {
        public LifeComplexItemViewModel(LifeComplexEntity entity, bool isSelected)
            : base(entity, entity.Name, isSelected)
        {
        }
    }
}
