// Stand-in for Plugin.Media.Abstractions (Xam.Plugin.Media, not served here): the camera and
// gallery contract, the picture they hand over and the options the app passes.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        Task<bool> Initialize();

        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);

        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
    }

    /// <summary>
    /// A picture handed over by the camera or the gallery.
    /// </summary>
    public class MediaFile : IDisposable
    {
        private readonly byte[] conteudo;

        public MediaFile(string path, byte[] conteudo)
        {
            Path = path;
            this.conteudo = conteudo;
        }

        public string Path { get; }

        public Stream GetStream() => new MemoryStream(conteudo, false);

        // The picture is held in memory: no file to release.
        public void Dispose()
        {
        }
    }

    public class StoreCameraMediaOptions
    {
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }

        public int CompressionQuality { get; set; }
    }

    public enum PhotoSize
    {
        Full
    }
}
