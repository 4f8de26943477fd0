/*
 * Abstract holder for a title string that is set once through the constructor and read-only
 * afterwards.
 */
namespace DorraVex.Core.ViewModels.Abstractions
{
    public abstract class SimpleTitleViewModel
    {
        public string Title { get; private set; }
        public SimpleTitleViewModel(string text)
        {
            Title = text;
        }
    }
}
