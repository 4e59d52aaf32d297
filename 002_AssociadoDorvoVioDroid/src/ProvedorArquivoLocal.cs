// The start (Android head stand-in): files the app saves on the stand-in phone.
using System.IO;
using System.Threading.Tasks;
using IxvoZa.Core;
using Xamarin.Essentials;

namespace Associado.DorvoVio.Droid
{
    /// <summary>
    /// ILocalFileProvider of the stand-in phone: saves into the phone's data folder and returns the path.
    /// </summary>
    public class ProvedorArquivoLocal : ILocalFileProvider
    {
        public async Task<string> SaveFileToDisk(Stream stream, string fileName)
        {
            var pasta = Path.Combine(Aparelho.PastaDeDados, "Download");
            Directory.CreateDirectory(pasta);
            var caminho = Path.Combine(pasta, fileName);
            using (var arquivo = File.Create(caminho))
                await stream.CopyToAsync(arquivo);
            return caminho;
        }
    }
}
