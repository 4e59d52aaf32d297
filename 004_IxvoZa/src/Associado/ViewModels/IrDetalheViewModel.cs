using System;
using System.IO;
using IxvoZa.Associado.Apis;
using IxvoZa.Core;
using Xamarin.Forms;

namespace IxvoZa.Associado.ViewModels
{
    /// <summary>
    /// Income-tax statement of one year: the PDF sent by the server is saved on the device and
    /// shown from there.
    /// </summary>
    public class IrDetalheViewModel : PageViewModel
    {
        string caminhoPdf;
        /// <summary>
        /// Path of the saved PDF, shown by the page's PdfWebView.
        /// </summary>
        public string CaminhoPdf { get => caminhoPdf; set { caminhoPdf = value; OnPropertyChanged(nameof(CaminhoPdf)); } }

        public IrDetalheViewModel() { }

        /// <summary>
        /// The server sends the document as base64 text. Any error shows a message and pops this
        /// page.
        /// </summary>
        public async void DownloadPdfAsync(int ano)
        {
            try
            {
                ExibirCaixaProcessamento();
                var api = new APIIr();
                var documento = await api.IrAsync(ano);

                using (var stream = new MemoryStream(Convert.FromBase64String(documento)))
                {
                    CaminhoPdf = await DependencyService.Get<ILocalFileProvider>().SaveFileToDisk(stream, $"IR_{ano}.pdf");
                }
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "OK");
                await pagina.Navigation.PopAsync();
            }
            finally
            {
                OcultarCaixaProcessamento();
            }
        }
    }
}
