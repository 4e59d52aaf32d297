/*
 * Adds a member's reply to an existing ticket (Chamado) and returns to the ticket page. OnIncluir
 * rejects an empty message, sends it through APIChamados with the ticket id and protocol, and
 * marks the page below it in the navigation stack to refresh its messages before popping.
 */
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado.Apis;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using IxvoZa.Associado.Pages;

namespace IxvoZa.Associado.ViewModels
{
    public class NovaInteracaoViewModel : PageViewModel
    {
        private Chamado chamado;
        private string mensagem;

        public string Mensagem
        {
            get
            {
                return mensagem;
            }
            set
            {
                mensagem = value; OnPropertyChanged("Mensagem");
            }
        }

        public Chamado Chamado
        {
            get
            {
                return chamado;
            }
            set
            {
                chamado = value;
                OnPropertyChanged("Chamado");
            }
        }

        public ICommand Incluir { get; set; }

        private void inicializador()
        {
            Incluir = new Command(OnIncluir);
            // Starts empty so the empty-message check applies until the member types something.
            Mensagem = string.Empty;
        }

        public NovaInteracaoViewModel() : base()
        {
            inicializador();
        }

        public NovaInteracaoViewModel(ContentPage pagina) : base(pagina)
        {
            inicializador();
        }

        /// <summary>
        /// Chamado must be set before this runs, because its id and protocol are sent with the
        /// message.
        /// </summary>
        public async void OnIncluir()
        {
            try
            {
                ExibirCaixaProcessamento();

                if (string.IsNullOrEmpty(Mensagem))
                {
                    throw new Exception("Por favor, digite a mensagem");
                }

                APIChamados apiChamados = new APIChamados();

                await apiChamados.incluirMensagem(Chamado.id, Chamado.protocolo, Mensagem);

                // The page just below the current one must be a PagChamado. If it is not, the cast
                // throws after the message was already sent, and the error is shown as an alert.
                int index = pagina.Navigation.NavigationStack.Count - 2;

                PagChamado paginaChamado = (PagChamado)pagina.Navigation.NavigationStack[index];

                paginaChamado.atualizarMensagens = true;

                await pagina.Navigation.PopAsync();
            }
            catch (Exception e)
            {
                await pagina.DisplayAlert("Erro", e.Message, "OK");
            }
            finally
            {
                OcultarCaixaProcessamento();
            }
        }
    }
}
