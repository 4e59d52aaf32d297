/*
 * Backs a page for a single Chamado and its messages. The load and refresh commands both call
 * APIChamados.recuperarMensagens with Chamado.id and replace Mensagens with a new collection. They
 * differ only in which busy flag they drive: the processing box for load, AtualizandoMensagens for
 * refresh. The other two commands push pages that receive the current Chamado, and any error is
 * shown as an alert through pagina.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;
using IxvoZa.Core.Models;
using IxvoZa.Associado.Pages;
using IxvoZa.Planos.Associado.Apis;

namespace IxvoZa.Associado.ViewModels
{
    public class ChamadoViewModel : PageViewModel
    {
        //o que nao for binding nao precisa de private.
        private Chamado chamado;
        /// <summary>
        /// Never returns null: with no Chamado assigned, each read builds a new empty Chamado.
        /// Edits to that instance are not kept, and its id is whatever a new Chamado carries.
        /// </summary>
        public Chamado Chamado {
            get
            {
                if (this.chamado != null) return chamado;
                else return new Chamado();
            }
            set
            {
                this.chamado = value;
                OnPropertyChanged(nameof(Chamado));
            }
        } 
    
        /// <summary>
        /// Replaced wholesale on each load or refresh rather than changed in place.
        /// </summary>
        private ObservableCollection<ChamadoMensagem> mensagens;
        public ObservableCollection<ChamadoMensagem> Mensagens { get { return mensagens; } set { mensagens = value; OnPropertyChanged(nameof(Mensagens)); } }

        private bool atualizandoMensagens;
        public bool AtualizandoMensagens { get { return atualizandoMensagens; } set { atualizandoMensagens = value; OnPropertyChanged(nameof(AtualizandoMensagens)); } }

        /// <summary>
        /// All four commands are created in inicializador, which both constructors call.
        /// </summary>
        public ICommand CarregarMensagens { get; set; }
        public ICommand AtualizarMensagens { get; set; }
        public ICommand VisualizarArquivos { get; set; }
        public ICommand IncluirInteracao { get; set; }

        private void inicializador()
        {
            CarregarMensagens = new Command(OnCarregarMensagens);
            AtualizarMensagens = new Command(OnAtualizarMensagens);
            VisualizarArquivos = new Command(OnVisualizarArquivos);
            IncluirInteracao = new Command(OnIncluirInteracao);
        }

        public ChamadoViewModel()
        {
            inicializador();
        }

        public ChamadoViewModel(ContentPage pagina) : base(pagina) {
            inicializador();
        }

        public async void OnCarregarMensagens()
        {
            try
            {
                this.ExibirCaixaProcessamento();

                var api = new APIChamados();

                var result = await api.recuperarMensagens(this.Chamado.id);

                // Assigning through the property raises the change notification that rebinds the
                // list.
                Mensagens = new ObservableCollection<ChamadoMensagem>(result);
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "OK");
            }
            finally
            {
                this.OcultarCaixaProcessamento();
            }
        }

        public async void OnAtualizarMensagens()
        {
            try
            {
                // Set before the call and cleared in the finally, so the refresh indicator also
                // stops after a failure.
                this.AtualizandoMensagens = true;

                var api = new APIChamados();

                var result = await api.recuperarMensagens(this.Chamado.id);

                this.Mensagens = new ObservableCollection<ChamadoMensagem>(result);
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "OK");
            }
            finally
            {
                this.AtualizandoMensagens = false;
            }
        }

        /// <summary>
        /// The pushed page receives the current Chamado, which may be the empty one from the
        /// getter.
        /// </summary>
        public async void OnVisualizarArquivos()
        {
            try
            {
                await pagina.Navigation.PushAsync(new PagChamadoArquivos(this.Chamado));
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Virtual so a subclass can change where a new interaction is started.
        /// </summary>
        public virtual async void OnIncluirInteracao()
        {
            try
            {
                await pagina.Navigation.PushAsync(new PagNovaInteracao(Chamado));
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "OK");
            }
        }
    }
}
