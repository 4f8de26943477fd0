using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.Photos
{
    /// <summary>
    /// One page of the photo gallery. Comment is the caption given for this photo, such as the
    /// building and floor of a parking plan, and is null when the caller gave none.
    /// </summary>
    public class PhotoDetailsItemViewModel : SimpleViewModel
    {
        public PhotoDetailsItemViewModel(string url, bool rotate, string comment)
        {
            Url = url;
            Rotate = rotate;
            Comment = comment;
        }

        public string Url { get; }

        /// <summary>
        /// Asks the view to turn the photo a quarter turn, for landscape pictures.
        /// </summary>
        public bool Rotate { get; }

        public string Comment { get; }
    }
}
