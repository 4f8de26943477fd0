using MvvmCross.Commands;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.SearchBuildings
{
    /// <summary>
    /// A chosen filter value shown as a removable chip. Its delete command passes the chip itself
    /// to the owner's removal command, and does nothing when the owner gave none.
    /// </summary>
    public abstract class SearchFilterRemovableItemViewModel<TEntity, TItem> : SingleTextItemViewModel
        where TItem : SearchFilterRemovableItemViewModel<TEntity, TItem>
    {
        protected SearchFilterRemovableItemViewModel(TEntity entity, string name, IMvxCommand<TItem> deleteCommand)
            : base(name)
        {
            Entity = entity;
            DeleteCommand = new MvxCommand(() => deleteCommand?.Execute((TItem)this));
        }

        public TEntity Entity { get; }
    }
}
