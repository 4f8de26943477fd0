/*
 * Feed items that carry display text and a selected state; selecting an item through the inherited
 * select command toggles IsSelected. The generic variant also stores an entity, without the null
 * check that the entity-bearing FeedItemViewModel performs.
 */
namespace DorraVex.Core.ViewModels.Abstractions
{
    public class SelectableFeedItemViewModel : FeedItemViewModel
    {
        private bool isSelected;

        public bool IsSelected
        {
            get => isSelected;
            set => SetProperty(ref isSelected, value);
        }

        public virtual bool IsEnabled => true;

        private string text;

        public string Text
        {
            get => text;
            set => SetProperty(ref text, value);
        }

        public SelectableFeedItemViewModel(string text, bool isSelected = false)
        {
            Text = text;
            // The field is set directly, so construction raises no IsSelected change.
            this.isSelected = isSelected;
        }

        protected override void Select()
        {
            IsSelected = !IsSelected;
        }
    }

    public class SelectableFeedItemViewModel<TEntity> : SelectableFeedItemViewModel
    {
        public TEntity Entity { get; }

        public SelectableFeedItemViewModel(TEntity entity, string text, bool isSelected = false) : base(text,
            isSelected)
            => Entity = entity;
    }
}
