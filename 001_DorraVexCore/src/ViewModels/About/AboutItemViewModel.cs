/*
 * Immutable pair of a version label and its change-list text, both set once by the constructor;
 * the version argument becomes Title.
 */
namespace DorraVex.Core.ViewModels.About
{
    public class AboutItemViewModel
    {
        public string Title { get; private set; }
        public string ChangeList { get; private set; }

        public AboutItemViewModel(string version, string changeList)
        {
            Title = version;
            ChangeList = changeList;
        }
    }
}
