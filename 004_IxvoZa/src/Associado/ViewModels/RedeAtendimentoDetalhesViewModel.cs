/*
 * Backs the detail page of one network clinic. Every command reads the same RedeAtendimento, so it
 * must be set before any of them runs, and configuraExibicaoFilial must be called after it is set
 * for ExibirCnpj to match. The call, map and share actions report failures in an alert on pagina.
 * The dentists and products actions push a new page, handing it the clinic's staff list or its Id.
 */
using IxvoZa.Associado.Pages;
using IxvoZa.Core.Models;
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IxvoZa.Associado.ViewModels
{
    /// <summary>
    /// Details of one clinic of the provider network, with its call, map, share, dentists and
    /// products actions.
    /// </summary>
    public class RedeAtendimentoDetalhesViewModel : PageViewModel
    {
        private RedeAtendimento redeAtendimento;
        public RedeAtendimento RedeAtendimento
        {
            get { return redeAtendimento; }
            set { redeAtendimento = value; OnPropertyChanged(nameof(RedeAtendimento)); }
        }

        private bool exibirCnpj;
        public bool ExibirCnpj
        {
            get { return exibirCnpj; }
            set { exibirCnpj = value; OnPropertyChanged(nameof(ExibirCnpj)); }
        }

        public ICommand Ligar { get; set; }
        public ICommand VisualizarLocalizacao { get; set; }
        public ICommand Compartilhar { get; set; }
        public ICommand VisualizarDentistas { get; set; }
        public ICommand VisualizarProdutos { get; set; }

        public RedeAtendimentoDetalhesViewModel()
        {
            Ligar = new Command(OnLigar);
            VisualizarLocalizacao = new Command(OnVisualizarLocalizacao);
            Compartilhar = new Command(OnCompartilhar);
            VisualizarDentistas = new Command(OnVisualizarDentistas);
            VisualizarProdutos = new Command(OnVisualizarProdutos);
        }

        /// <summary>
        /// The CNPJ rows show only when the clinic has one.
        /// </summary>
        public void configuraExibicaoFilial()
        {
            // A null clinic, a null CNPJ or an empty one all hide the rows rather than throwing.
            ExibirCnpj = !string.IsNullOrEmpty(RedeAtendimento?.cnpj);
        }

        /// <summary>
        /// Dials the clinic's phone; with several numbers the member picks one first.
        /// </summary>
        private async void OnLigar()
        {
            try
            {
                // The phones come as one comma-separated text. Entries are trimmed and blank ones
                // dropped, so "1111, ,2222" gives two numbers, while null or "" gives none and the
                // method returns silently.
                var telefones = (RedeAtendimento.telefones ?? "").Split(',').Select(x => x.Trim()).Where(x => x != "").ToArray();
                if (telefones.Length == 0)
                    return;

                // A single number is dialled without asking. With several, the sheet returns the
                // chosen text, or the cancel text or null if dismissed.
                var telefone = telefones.Length == 1 ? telefones[0] : await pagina.DisplayActionSheet("Ligar para:", "Cancelar", null, telefones);
                // Only a number from the list is dialled, so cancelling the sheet dials nothing.
                if (telefones.Contains(telefone))
                    PhoneDialer.Open(telefone);
            }
            catch (Exception erro)
            {
                await pagina.DisplayAlert("Erro", erro.Message, "OK");
            }
        }

        /// <summary>
        /// Opens the clinic's address in the maps app, as the booking pages do.
        /// </summary>
        private async void OnVisualizarLocalizacao()
        {
            try
            {
                // Separators " - " become a space and every space becomes '+'. For example, "Rua
                // A, 10 - Centro" becomes "Rua A, 10 Centro", then "Rua+A,+10+Centro".
                String string_formatada_maps = RedeAtendimento.EnderecoCompleto.Replace(" - ", " ").Replace(" ", "+");

                // Each platform gets its own maps URI scheme; on any other platform nothing opens
                // and no error shows.
                if (Device.RuntimePlatform == Device.iOS)
                    await Launcher.OpenAsync("http://maps.apple.com/?" + string_formatada_maps);
                else if (Device.RuntimePlatform == Device.Android)
                    await Launcher.OpenAsync("geo:0,0?q=" + string_formatada_maps);
                else if (Device.RuntimePlatform == Device.UWP)
                    await Launcher.OpenAsync("bingmaps:?where=" + string_formatada_maps);
            }
            catch (Exception erro)
            {
                await pagina.DisplayAlert("Erro", erro.Message, "OK");
            }
        }

        /// <summary>
        /// Shares the clinic's name, address and phones as text.
        /// </summary>
        private async void OnCompartilhar()
        {
            try
            {
                // The text has three lines: name, address and formatted phones. The name is also
                // the share dialog's title.
                string texto = RedeAtendimento.filial + "\n" + RedeAtendimento.EnderecoCompleto + "\n" + RedeAtendimento.TelefonesFormatados;
                await Share.RequestAsync(texto, RedeAtendimento.filial);
            }
            catch (Exception erro)
            {
                await pagina.DisplayAlert("Erro", erro.Message, "OK");
            }
        }

        private async void OnVisualizarDentistas()
        {
            await pagina.Navigation.PushAsync(new DentistasPage(RedeAtendimento.funcionarios));
        }

        private async void OnVisualizarProdutos()
        {
            await pagina.Navigation.PushAsync(new ProdutosAtendidosPage(RedeAtendimento.Id));
        }
    }
}
