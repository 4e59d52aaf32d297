/*
 * Exposes one command that pushes the file-download page onto the current page's navigation stack,
 * starting the push without awaiting it.
 */
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Models;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxvoZa.Planos.Associado.Pages;

namespace IxvoZa.Planos.Associado.ViewModels
{
    public class UtilitariosViewModel : PageViewModel
    {
        public ICommand DownloadArquivos { get; set; }

        public UtilitariosViewModel()
        {
            DownloadArquivos = new Command(OnDownloadArquivos);
        }

        public void OnDownloadArquivos()
        {
            pagina.Navigation.PushAsync(new PagDownloadArquivos());
        }

    }
}
