namespace DorraVex.Core.ViewModels.Contacts
{
    /// <summary>
    /// One photo of the full-screen gallery; Rotate turns it a quarter turn.
    /// </summary>
    public class ContactPhotoItemViewModel
    {
        public string Url { get; private set; }
        public bool Rotate { get; private set; }

        public ContactPhotoItemViewModel(string url, bool rotate)
        {
            Url = url;
            Rotate = rotate;
        }
    }
}
