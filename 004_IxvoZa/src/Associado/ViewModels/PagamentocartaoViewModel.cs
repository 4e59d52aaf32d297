/*
 * Shows the credit cards stored in BaseApp.DadosCartao, lets the user add or remove one, and pays
 * the bound Fatura with a tapped card. CarregaCartoes reads the stored list, fills in each card's
 * brand where needed, and publishes the list as PagamentocartaoCredito along with the SemCartao
 * flag. A tap goes through Cartao, which asks for confirmation and then calls OnPagamento;
 * OnPagamento builds the payment request from the Fatura and the card's details and sends it
 * through APIPagamentoCartao. A removal edits the stored list and reloads it through
 * CarregaCartoes. OnPagamento reads Fatura, and only the one-argument constructor sets it.
 */
using IxvoZa.Associado.Apis;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IxvoZa.Associado.ViewModels
{
    public  class PagamentocartaoViewModel : PageViewModel
    {
        public int MyProperty { get; set; }

        public PagamentoCartaoCredito PagamentoCartaoCredito { get; set; }
        public Fatura Fatura { get; set; }

        /// <summary>
        /// This is the backing store for PagamentocartaoCredito; assigning it directly raises no
        /// change notification.
        /// </summary>
        public ObservableCollection<PagamentoCartaoCredito> pagamentocartaoCredito { get; set; }
        public ObservableCollection<PagamentoCartaoCredito> PagamentocartaoCredito
        {
            get => pagamentocartaoCredito;
            set
            {
                pagamentocartaoCredito = value;
                OnPropertyChanged(nameof(PagamentocartaoCredito));
            }
        }

        /// <summary>
        /// While this is true, Cartao ignores further taps, so only one confirmation or payment
        /// runs at a time.
        /// </summary>
        public bool ProcessandoPagamento { get; set; }

        public ICommand AddCartao { get; set; }
        public ICommand RemoveCartao { get; set; }
        public ICommand CartaoTapped { get; set; }


        public PagamentocartaoViewModel(Fatura fatura) : base()
        {
            this.Fatura = fatura;

            AddCartao = new Command(AdicionaCartao);
            RemoveCartao = new Command(RemoveCartaoCredito);
            CartaoTapped = new Command(Cartao);
        }
        public PagamentocartaoViewModel() : base()
        {
            AddCartao = new Command(AdicionaCartao);
            RemoveCartao = new Command(RemoveCartaoCredito);
            CartaoTapped = new Command(Cartao);
        }

        /// <summary>
        /// The flag is set before the first await, so a second tap during the alert or the payment
        /// does nothing. If the cast or the payment throws, the catch clears the flag so taps work
        /// again.
        /// </summary>
        private async void Cartao(object item)
        {
            try
            {
                if (ProcessandoPagamento == false)
                {
                    ProcessandoPagamento = true;
                    var cartao = (PagamentoCartaoCredito)item;
                    if (await pagina.DisplayAlert("", "Deseja utilizar este cartão de crédito para pagamento da fatura?", "Sim", "Não") == true)
                    {
                        await OnPagamento(cartao);
                    }
                    ProcessandoPagamento = false;
                }
            }
            catch (Exception ex)
            {
                ProcessandoPagamento = false;
                await pagina.DisplayAlert("", ex.Message, "OK");
            }
        }

        /// <summary>
        /// The stored card is found by matching Numero and Nome, not by object reference.
        /// </summary>
        public async void RemoveCartaoCredito(object item)
        {
            if (await pagina.DisplayAlert("", "Deseja realmente remover o cartão de crédito?", "Sim", "Não") == true)
            {
                var itemCartao = (PagamentoCartaoCredito)item;
                if (itemCartao != null && BaseApp.DadosCartao != null)
                {
                    var itens = BaseApp.DadosCartao;
                    var itemRemover = itens.FirstOrDefault(x => x.cartao.Numero.Equals(itemCartao.cartao.Numero) && x.cartao.Nome.Equals(itemCartao.cartao.Nome));
                    if (itemRemover != null)
                    {
                        // Only the first stored card with the same number and name is removed.
                        itens.RemoveAt(itens.IndexOf(itemRemover));
                        // The edited list is assigned back and the screen is reloaded from it, so
                        // the displayed collection follows the stored one.
                        BaseApp.DadosCartao = itens;
                        await CarregaCartoes();
                    }
                    else
                    {
                        await pagina.DisplayAlert("", "Falha ao remover o cartão", "Ok");
                    }

                }
                else
                {
                    // This path is taken when the tapped item is null or there is no stored card
                    // list.
                    await pagina.DisplayAlert("", "Falha ao remover o cartão", "Ok");
                }
            }
        }

        public virtual void AdicionaCartao()
        {
            // A configured registration page type is built by Activator with the Fatura as its
            // only constructor argument, so that type needs a constructor that takes a Fatura;
            // otherwise the default PagCadastroCartao is used. The push is not awaited.
            pagina.Navigation.PushAsync((BaseApp.configuracoes.pagCadastroCartao != null) ? (Page)Activator.CreateInstance(BaseApp.configuracoes.pagCadastroCartao, Fatura) : new Pages.PagCadastroCartao(Fatura));
            // Removing this page means that going back from registration skips the card list.
            pagina.Navigation.RemovePage(pagina);
        }

        bool semCartao;
        public bool SemCartao
        {
            get
            {
                return semCartao;
            }
            set
            {
                semCartao = value;
                this.OnPropertyChanged("SemCartao");
            }
        }

        /// <summary>
        /// Brands are written onto the stored card objects themselves, not onto copies. For
        /// example, a card with an empty Bandeira and Numero "4111 1111 1111 1111" is checked as
        /// "4111111111111111".
        /// </summary>
        public virtual async Task CarregaCartoes()
        {
            try
            {
                ExibirCaixaProcessamento();

                var lista = BaseApp.DadosCartao;
                if (lista != null && lista.Count > 0)
                {
                    lista.ForEach(item =>
                    {
                        // A card with a null cartao is skipped; the others get their brand when
                        // either the brand or the logo is missing.
                        if (item.cartao != null && (string.IsNullOrEmpty(item.cartao.Bandeira) || string.IsNullOrEmpty(item.cartao.ImagemLogo)))
                        {
                            //Bandeira
                            item.cartao.Bandeira = Core.Utils.VerificaBandeiraCartao(item.cartao.Numero.Replace(" ", ""));
                        }
                    });
                    // The list is wrapped in a new collection, so the property setter raises the
                    // change notification.
                    PagamentocartaoCredito = new ObservableCollection<PagamentoCartaoCredito>(lista);
                    SemCartao = false;
                }
                else
                {
                    SemCartao = true;
                    PagamentocartaoCredito = new ObservableCollection<PagamentoCartaoCredito>();
                }
            }
            catch (Exception e)
            {
                // On any failure the previous collection and SemCartao value stay in place.
                await pagina.DisplayAlert("Erro", "Sistema indisponível, por favor tente mais tarde!", "Ok");
            }
            finally
            {
                OcultarCaixaProcessamento();
            }
        }

        public virtual async Task OnPagamento(PagamentoCartaoCredito cartao)
        {
            try
            {
                ExibirCaixaProcessamento();
                var apiPagamentoCartao = new APIPagamentoCartao();

                // A new request is sent, not the tapped item; only its cartao is copied. The
                // amount and Id come from the Fatura, and the payment is a single installment.
                var pagamento = new PagamentoCartaoCredito();
                pagamento.valor = Fatura.valorTitulo;
                pagamento.tipoTransacao = 2;
                pagamento.quantidadeParcelas = 1;
                pagamento.Id = Fatura.id; 
                pagamento.cartao = cartao.cartao;

#pragma warning disable CS0618 // Type or member is obsolete
                if (await apiPagamentoCartao.PagamentoCartao(pagamento) == true)
                {
                    await pagina.DisplayAlert("Sucesso", "Pagamento efetuado com sucesso.", "Ok");
                    await pagina.Navigation.PopToRootAsync(false);
                    // This line expects the main page to be a MasterDetailPage; otherwise the
                    // as-cast yields null, and the exception is reported by the catch below after
                    // the success message.
                    await (Xamarin.Forms.Application.Current.MainPage as MasterDetailPage).Detail.Navigation.PushAsync(new Pages.PagFaturas());
                }
                else
                {
                    await pagina.DisplayAlert("", "Erro ao processar o pagamento.", "Ok");
                }
#pragma warning restore CS0618 // Type or member is obsolete
            }
            catch (Exception exs)
            {
                await pagina.DisplayAlert("", exs.Message, "Ok");
            }
            finally
            {
                OcultarCaixaProcessamento();
            }
        }
    }
}
