using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using IxvoZa.Associado.Pages;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;
using Plugin.PayCards;
using Xamarin.Forms;

namespace IxvoZa.Associado.ViewModels
{
    /// <summary>
    /// Card form fields shared by the add-card page and the edit/recurring card view models. Saving
    /// adds the card to BaseApp.DadosCartao, the list kept on the phone; no server call is made.
    /// </summary>
    public class DadosCartaoUsuarioViewModel : PageViewModel
    {
        /// <summary>
        /// Set when the card is added while paying an invoice; the payment page is then reopened
        /// after saving, because it removed itself from the stack when it opened this one.
        /// </summary>
        private readonly Fatura fatura;

        public ICommand SalvaCartao { get; set; }
        public ICommand ScanCommand { get; set; }

        public DadosCartaoUsuarioViewModel()
        {
            SalvaCartao = new Command(OnSalvarCartaoAsync);
            ScanCommand = new Command(OnDigitalizarCartaoAsync);
        }

        public DadosCartaoUsuarioViewModel(Fatura fatura) : this()
        {
            this.fatura = fatura;
        }

        private string numeroCartao;
        public string NumeroCartao
        {
            get { return numeroCartao; }
            set { numeroCartao = value; OnPropertyChanged(nameof(NumeroCartao)); }
        }

        protected string numeroCartaoOfuscado;
        public string NumeroCartaoOfuscado
        {
            get { return numeroCartaoOfuscado; }
            set { numeroCartaoOfuscado = value; OnPropertyChanged(nameof(NumeroCartaoOfuscado)); }
        }

        private string nomeImpresso;
        public string NomeImpresso
        {
            get { return nomeImpresso; }
            set { nomeImpresso = value; OnPropertyChanged(nameof(NomeImpresso)); }
        }

        /// <summary>
        /// Expiry as "MM/AA"; the entry's mask inserts the slash.
        /// </summary>
        private string anoMesVencimento;
        public string AnoMesVencimento
        {
            get { return anoMesVencimento; }
            set
            {
                anoMesVencimento = value;
                OnPropertyChanged(nameof(AnoMesVencimento));
                OnPropertyChanged(nameof(MesVencimento));
            }
        }

        /// <summary>
        /// The name PagDadosCartaoUsuario binds its expiry entry to; it is the same value as
        /// AnoMesVencimento, which saving reads.
        /// </summary>
        public string MesVencimento
        {
            get { return AnoMesVencimento; }
            set { AnoMesVencimento = value; }
        }

        protected string codigoSeguranca;
        public string CodigoSeguranca
        {
            get { return codigoSeguranca; }
            set { codigoSeguranca = value; OnPropertyChanged(nameof(CodigoSeguranca)); }
        }

        protected string codigoSegurancaOfuscado;
        public string CodigoSegurancaOfuscado
        {
            get { return codigoSegurancaOfuscado; }
            set { codigoSegurancaOfuscado = value; OnPropertyChanged(nameof(CodigoSegurancaOfuscado)); }
        }

        private string cpfTitularCartao;
        public string CpfTitularCartao
        {
            get { return cpfTitularCartao; }
            set { cpfTitularCartao = value; OnPropertyChanged(nameof(CpfTitularCartao)); }
        }

        /// <summary>
        /// Image source of the brand logo ("{bandeira}_logo"), set by the pages after the brand
        /// lookup.
        /// </summary>
        private string imagemLogo;
        public string ImagemLogo
        {
            get { return imagemLogo; }
            set { imagemLogo = value; OnPropertyChanged(nameof(ImagemLogo)); }
        }

        /// <summary>
        /// Brand name found for the typed number; stored with the card, which derives its logo
        /// from it.
        /// </summary>
        public string Bandeira { get; set; }

        public string Cidade { get; set; }
        public string Endereco { get; set; }

        private bool numeroInvalido;
        public bool NumeroInvalido
        {
            get { return numeroInvalido; }
            set { numeroInvalido = value; OnPropertyChanged(nameof(NumeroInvalido)); }
        }

        private Color numeroBackGroundColor = Color.Transparent;
        public Color NumeroBackGroundColor
        {
            get { return numeroBackGroundColor; }
            set { numeroBackGroundColor = value; OnPropertyChanged(nameof(NumeroBackGroundColor)); }
        }

        /// <summary>
        /// Nothing hides the security code field, so it is always shown.
        /// </summary>
        public bool IsVisibleCvv { get; set; } = true;

        /// <summary>
        /// The four fields a card needs, each refused with its message; shared by adding and editing.
        /// </summary>
        protected async Task<bool> CartaoPreenchido()
        {
            if (string.IsNullOrEmpty(NomeImpresso))
            {
                await pagina.DisplayAlert("", "Por favor, preencha o nome impresso do cartão", "OK");
                return false;
            }

            if (string.IsNullOrEmpty(NumeroCartao))
            {
                await pagina.DisplayAlert("", "Por favor, preencha o número do cartão", "OK");
                return false;
            }

            if (string.IsNullOrEmpty(AnoMesVencimento) || AnoMesVencimento.Replace("/", "").Length < 4)
            {
                await pagina.DisplayAlert("", "Por favor, preencha o mês e ano de vencimento do cartão no formato MM/AA", "OK");
                return false;
            }

            if (string.IsNullOrEmpty(CodigoSeguranca))
            {
                await pagina.DisplayAlert("", "Por favor, preencha o código do cartão", "OK");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the card with the camera scanner and fills the form as if typed, brand logo
        /// included; nothing read leaves the form as it was.
        /// </summary>
        public async void OnDigitalizarCartaoAsync()
        {
            try
            {
                var cartao = await CrossPayCards.Current.ScanAsync();
                if (cartao == null)
                    return;

                NumeroCartao = cartao.CardNumber;
                NomeImpresso = cartao.HolderName;
                AnoMesVencimento = cartao.ExpirationDate;
                (pagina as PagCadastroCartao)?.EntryNumeroCartao_Unfocused(null, null);
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "Ok");
            }
        }

        /// <summary>
        /// Validates the form and adds the card to the list kept on the phone, then returns to
        /// the previous page, or to the invoice's payment page when there is an invoice.
        /// </summary>
        public virtual async void OnSalvarCartaoAsync()
        {
            try
            {
                if (!await CartaoPreenchido())
                    return;

                PagamentoCartaoCredito pagamentoCartao = new PagamentoCartaoCredito()
                {
                    cartao = new CartaoDeCredito()
                    {
                        CodigoSeguranca = CodigoSeguranca,
                        ExpiracaoAno = AnoMesVencimento.Split('/')[1],
                        ExpiracaoMes = AnoMesVencimento.Split('/')[0],
                        Nome = NomeImpresso.ToUpper(),
                        Numero = NumeroCartao.Replace(" ", ""),
                        Bandeira = Bandeira
                    },
                    comprador = new Comprador()
                    {
                        email = BaseApp.Email,
                        enderecoCidade = Cidade,
                        enderecoLogradouro = Endereco,
                        primeiroNome = NomeImpresso.Split().First(),
                        ultimoNome = NomeImpresso.Split().Last()
                    }
                };

                List<PagamentoCartaoCredito> pagamentoCartoesCredito = BaseApp.DadosCartao ?? new List<PagamentoCartaoCredito>();
                pagamentoCartoesCredito.Add(pagamentoCartao);
                BaseApp.DadosCartao = pagamentoCartoesCredito;

                await pagina.DisplayAlert("Sucesso", "O cartão foi adicionado !", "Ok");

                if (fatura != null)
                {
                    await pagina.Navigation.PushAsync(new PagPagamentoCartao(fatura));
                    pagina.Navigation.RemovePage(pagina);
                }
                else
                {
                    await pagina.Navigation.PopAsync();
                }
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "Ok");
            }
        }
    }
}
