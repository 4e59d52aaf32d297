/*
 * Opens a new support ticket from a two-level subject choice. OnAtualizarAssuntos loads the
 * subjects from APIChamados. It can preselect and lock a subject and a detailed subject when
 * AssuntoId and AssuntoDetalhadoId were set beforehand. Selecting a subject clears the detailed
 * choice and rebuilds its list from that subject. OnIncluir requires both selections and a
 * message, sends the ticket, shows the server's reply and pops the page.
 */
using IxvoZa.Core;
using IxvoZa.Core.Models;
using IxvoZa.Associado.Apis;
using IxvoZa.Planos.Associado.Apis;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace IxvoZa.Associado.ViewModels
{
    public class NovoChamadoViewModel : PageViewModel
    {
        private ObservableCollection<ChamadoAssunto> assuntos;
        /// <summary>
        /// Public field behind AssuntoDetalhadoSelecionado. Assigning it directly skips the change
        /// notification.
        /// </summary>
        public ChamadoAssuntoDetalhado assuntoDetalhadoSelecionado;
        private ObservableCollection<ChamadoAssuntoDetalhado> assuntosDetalhados;

        private string mensagem;

        private bool habilitarAssuntos;
        private bool habilitarAssuntosDetalhados;
        /// <summary>
        /// Public field behind AssuntoSelecionado. Assigning it directly also skips clearing and
        /// rebuilding the detailed list done by the property setter.
        /// </summary>
        public ChamadoAssunto assuntoSelecionado;

        public ObservableCollection<ChamadoAssunto> Assuntos
        {
            get
            {
                return assuntos;
            }
            set
            {
                assuntos = value;
                OnPropertyChanged("Assuntos");
            }
        }

        public ObservableCollection<ChamadoAssuntoDetalhado> AssuntosDetalhados
        {
            get
            {
                return assuntosDetalhados;
            }
            set
            {
                assuntosDetalhados = value;
                OnPropertyChanged("AssuntosDetalhados");
            }
        }

        public virtual ChamadoAssunto AssuntoSelecionado
        {
            get
            {
                return assuntoSelecionado;
            }
            set
            {
                assuntoSelecionado = value;
                OnPropertyChanged("AssuntoSelecionado");

                // The detailed choice is cleared on every subject change, including setting the
                // subject to null.
                AssuntoDetalhadoSelecionado = null;

                if (assuntoSelecionado != null)
                {
                    // A subject with a null detail list gets an empty one. A null subject leaves
                    // the previous list in place.
                    AssuntosDetalhados = assuntoSelecionado.assuntosDetalhados != null ? new ObservableCollection<ChamadoAssuntoDetalhado>(assuntoSelecionado.assuntosDetalhados) : new ObservableCollection<ChamadoAssuntoDetalhado>();
                }
            }
        }

        public virtual ChamadoAssuntoDetalhado AssuntoDetalhadoSelecionado
        {
            get
            {
                return assuntoDetalhadoSelecionado;
            }
            set
            {
                assuntoDetalhadoSelecionado = value;
                OnPropertyChanged("AssuntoDetalhadoSelecionado");
            }
        }

        public string Mensagem
        {
            get
            {
                return mensagem;
            }
            set
            {
                mensagem = value;
                OnPropertyChanged("Mensagem");
            }
        }

        public ICommand AtualizarAssuntos { get; set; }
        public ICommand Incluir { get; set; }

        /// <summary>
        /// Set before OnAtualizarAssuntos runs to preselect the subject and lock its picker.
        /// AssuntoDetalhadoId does the same for the detailed subject.
        /// </summary>
        public int? AssuntoId { get; set; }
        public int? AssuntoDetalhadoId { get; set; }

        public bool HabilitarAssuntos
        {
            get { return habilitarAssuntos; }
            set { habilitarAssuntos = value; OnPropertyChanged("HabilitarAssuntos"); }
        }
        public bool HabilitarAssuntosDetalhados
        {
            get { return habilitarAssuntosDetalhados; }
            set { habilitarAssuntosDetalhados = value; OnPropertyChanged("HabilitarAssuntosDetalhados"); }
        }

        private void inicializador()
        {
            AtualizarAssuntos = new Command(OnAtualizarAssuntos);

            Incluir = new Command(OnIncluir);

            Mensagem = string.Empty;

            // Both pickers start enabled. Only a preselection in OnAtualizarAssuntos turns them
            // off.
            HabilitarAssuntos = true;
            HabilitarAssuntosDetalhados = true;
        }

        public NovoChamadoViewModel() : base()
        {
            inicializador();
        }

        public NovoChamadoViewModel(ContentPage pagina) : base(pagina)
        {
            inicializador();
        }

        public async void OnAtualizarAssuntos()
        {
            try
            {
                ExibirCaixaProcessamento();

                APIChamados apiChamado = new APIChamados();

                var listaAssuntos = await apiChamado.recuperarAssuntos();

                // Replaces the whole list, so a later reload drops the previous items.
                Assuntos = new ObservableCollection<ChamadoAssunto>(listaAssuntos);

                if (AssuntoId != null)
                {
                    // Goes through the property setter, so the detailed list is rebuilt for the
                    // matched subject before the detailed preselection below.
                    AssuntoSelecionado = Assuntos.FirstOrDefault(obj => obj.id == AssuntoId.Value);

                    HabilitarAssuntos = false;
                }

                // Runs after the subject preselection because AssuntosDetalhados is only filled
                // once a subject is selected; if no subject was matched it is still null and the
                // detailed subject is left for the member to pick.
                if (AssuntoDetalhadoId != null && AssuntosDetalhados != null)
                {
                    AssuntoDetalhadoSelecionado = AssuntosDetalhados.FirstOrDefault(obj => obj.id == AssuntoDetalhadoId.Value);

                    HabilitarAssuntosDetalhados = false;
                }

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

        public virtual async void OnIncluir()
        {
            try
            {
                ExibirCaixaProcessamento();

                // Ids must be positive. An item with id 0 counts as no selection and gives the
                // same message as a missing one.
                if(AssuntoSelecionado != null && AssuntoSelecionado.id > 0)
                {
                    if(AssuntoDetalhadoSelecionado != null && AssuntoDetalhadoSelecionado.id > 0)
                    {
                        if (string.IsNullOrEmpty(Mensagem))
                        {
                            throw new Exception("Por favor, digite a mensagem");
                        }

                        APIChamados apiChamados = new APIChamados();

                        ApiRetorno retorno  = await apiChamados.incluir(AssuntoSelecionado.id, AssuntoDetalhadoSelecionado.id, Mensagem);
                        // A null reply leaves the member on the page with no message shown.
                        if( retorno != null )
                        {
                            await pagina.DisplayAlert("Chamados", retorno.mensagem, "OK");

                            // Leaves the page only after the member dismisses the server's
                            // message.
                            await pagina.Navigation.PopAsync();
                        }
                    }
                    else
                    {
                        throw new Exception("Selecione o assunto detalhado");
                    }
                }
                else
                {
                    throw new Exception("Selecione o assunto");
                }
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
