/*
 * Page model that takes an image URL as its navigation parameter in Prepare and exposes it as Url.
 */
namespace DorraVex.Core.ViewModels.Abstractions
{
    public class SimplePhotoViewModel : BasePageModel<string>
    {
        public string Url { get; private set; }
        public override void Prepare(string parameter)
        {
            Url = parameter;
        }
    }
}
