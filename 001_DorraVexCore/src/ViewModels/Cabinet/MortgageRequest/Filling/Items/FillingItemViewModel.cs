/*
 * Holds one row of the mortgage request filling list: id, item type, title, visibility and
 * completion flag. Only IsCompleted raises change notifications, so the other properties should be
 * set before the view binds. IsVisible defaults to true.
 */
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Entity.MortgageRequest.Fill;

namespace DorraVex.Core.ViewModels.Cabinet.MortgageRequest.Filling.Items
{
    public class FillingItemViewModel : MvxViewModel, IComplete
    {
        private bool _isCompleted;
        
        public int? Id { get; set; }

        public FillingItemType ItemType { get; set; }

        public string Title { get; set; }

        public bool IsVisible { get; set; }

        public bool IsCompleted
        {
            get => _isCompleted;
            set => SetProperty(ref _isCompleted, value);
        }

        public FillingItemViewModel()
        {
            IsVisible = true;
        }
    }
}
