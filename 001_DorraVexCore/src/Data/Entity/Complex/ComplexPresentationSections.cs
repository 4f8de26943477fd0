using MvvmCross.ViewModels;

namespace DorraVex.Core.Data.Entity.Complex
{
    /// <summary>
    /// One section that a PDF presentation can include. IsSelected starts as the server's default
    /// and is toggled by the user in the list, so it notifies the view.
    /// </summary>
    public class ComplexPresentationSections : MvxNotifyPropertyChanged
    {
        private bool _isSelected;

        public int Id { get; set; }
        public string Title { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }
    }
}
