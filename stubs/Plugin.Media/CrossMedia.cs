// Stand-in for Plugin.Media.CrossMedia (Xam.Plugin.Media, not served here). The stand-in phone has
// no camera or gallery of its own: both ask the user, through a prompt on the current page, for the
// picture file to hand over, and read it. Cancel or an empty answer hands over nothing (null).
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using Xamarin.Forms;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new MidiaAparelho();

        private sealed class MidiaAparelho : IMedia
        {
            public Task<bool> Initialize() => Task.FromResult(true);

            public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => PedirFoto("Câmera");

            public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null) => PedirFoto("Galeria");

            private static async Task<MediaFile> PedirFoto(string origem)
            {
                var caminho = await Application.Current.MainPage.DisplayPromptAsync(origem, "Arquivo da foto:");
                if (string.IsNullOrWhiteSpace(caminho))
                    return null;

                caminho = caminho.Trim();
                return new MediaFile(caminho, File.ReadAllBytes(caminho));
            }
        }
    }
}
