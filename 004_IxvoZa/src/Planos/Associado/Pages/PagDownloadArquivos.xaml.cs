/*
 * Lists downloadable files on a Xamarin.Forms page and opens the tapped file's path in the system
 * browser while a processing indicator shows. The page builds its own view model, gives it a
 * reference to itself and binds to it.
 */
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado.ViewModels;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Planos.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagDownloadArquivos : ContentPage
    {
        DownloadArquivosViewModel downloadArquivosViewModel;

        public PagDownloadArquivos()
        {
            InitializeComponent();
            downloadArquivosViewModel = new DownloadArquivosViewModel();
            downloadArquivosViewModel.pagina = this;
            BindingContext = downloadArquivosViewModel;
        }

        /// <summary>
        /// Exceptions are caught here, because an exception escaping an async void event handler is
        /// not observed by a caller.
        /// </summary>
        private async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                downloadArquivosViewModel.ExibirCaixaProcessamento();
                if (e.SelectedItem is Arquivo arquivo)
                {
                    // A null or empty path opens nothing, but the finally block still runs.
                    if (!String.IsNullOrEmpty(arquivo.caminhoCompletoArquivo))
                    {
                        await Browser.OpenAsync(arquivo.caminhoCompletoArquivo, BrowserLaunchMode.SystemPreferred);
                    }
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", ex.Message, "OK");
            }
            finally
            {
                // Clearing the selection lets the same file be tapped again. It raises this
                // handler again with a null item, which the type check skips.
                lvArquivos.SelectedItem = null;
                downloadArquivosViewModel.OcultarCaixaProcessamento();
            }
        }
    }
}
