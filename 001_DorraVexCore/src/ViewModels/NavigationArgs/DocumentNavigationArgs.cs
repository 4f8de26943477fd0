namespace DorraVex.Core.ViewModels.NavigationArgs
{
    /// <summary>
    /// A document to show: its file name with the extension, which picks how it opens, and either
    /// a link or the path of a file already downloaded. isLocalFile defaults to true because most
    /// callers pass the path a download has just written; a server link must pass false.
    /// </summary>
    public class DocumentNavigationArgs
    {
        public DocumentNavigationArgs(string title, string url, bool isLocalFile = true, float preZoom = 1, string subtitle = null)
        {
            Title = title;
            Url = url;
            IsLocalFile = isLocalFile;
            PreZoom = preZoom;
            Subtitle = subtitle;
        }

        public string Title { get; }

        public string Url { get; }

        public bool IsLocalFile { get; }

        public float PreZoom { get; }

        public string Subtitle { get; }
    }
}
