// Stand-in for Xam.Plugin.Media, the device's camera and gallery: "taking" or "picking" a photo
// asks for the path of an image file and returns it as a MediaFile; an empty or missing path is a
// cancel (null).
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Small,
        Medium,
        Large,
        Full
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
        public int CompressionQuality { get; set; } = 100;
    }

    public class StoreCameraMediaOptions : PickMediaOptions
    {
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Stream GetStream() => File.OpenRead(Path);

        public void Dispose() { }
    }

    public interface IMedia
    {
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; set; } = new ConsoleMedia(Console.In, Console.Out);
    }

    public class ConsoleMedia : IMedia
    {
        private readonly TextReader _input;
        private readonly TextWriter _output;

        public ConsoleMedia(TextReader input, TextWriter output)
        {
            _input = input;
            _output = output;
        }

        /// <summary>
        /// Both methods here ignore their options and return the chosen file unchanged, unlike the
        /// plugin's own implementations, which resize and recompress photos according to PhotoSize
        /// and CompressionQuality.
        /// </summary>
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Ask("camera");

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null) => Ask("gallery");

        private Task<MediaFile> Ask(string source)
        {
            _output.WriteLine($"[{source}] path of an image file (empty to cancel):");
            var path = _input.ReadLine()?.Trim();
            return Task.FromResult(string.IsNullOrEmpty(path) || !File.Exists(path) ? null : new MediaFile(path));
        }
    }
}
