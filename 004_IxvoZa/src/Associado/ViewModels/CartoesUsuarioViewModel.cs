/*
 * Drives a screen that lists the user's payment cards in two views: cards stored on the device and
 * a recurring card held by the server. The two Click commands switch views by swapping text
 * colours, font weights, line colours and visibility flags, with the configured main colour
 * marking the active view. carregaCartaoRecorrente fetches the recurring card through
 * APIPagamentoCartao and decrypts its fields into a PagamentoCartaoCredito for binding. It then
 * decides whether the saved card or the add button is shown. The edit and add commands push either
 * a page type configured in BaseApp.configuracoes, created by reflection, or a built-in default
 * page.
 */
using System;
using System.Linq;
using IxvoZa.Associado.Pages;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;
using Xamarin.Forms;

namespace IxvoZa.Associado.ViewModels
{
    public class CartoesUsuarioViewModel : PagamentocartaoViewModel
    {
        private PagamentoCartaoCredito cartaoRecorrente { get; set; }
        public PagamentoCartaoCredito CartaoRecorrente {
            get { return cartaoRecorrente; }
            set
            {
                cartaoRecorrente = value;
                OnPropertyChanged(nameof(CartaoRecorrente));
            }
        }

        /// <summary>
        /// Read from configuration once, when the instance is created, so BaseApp.configuracoes
        /// must already be loaded by then.
        /// </summary>
        public string BackgroundColorBtn { get; set; } = BaseApp.configuracoes.aplicacao.corPadrao;

        public System.Windows.Input.ICommand EditarCartaoRecorrente { get; set; }
        public System.Windows.Input.ICommand EditarCartao { get; set; }
        public System.Windows.Input.ICommand AddCartaoRecorrente { get; set; }
        /// <summary>
        /// Defaults to true so that the device-stored list is visible before either Click command
        /// runs.
        /// </summary>
        bool isVisibleArmazenadosDispositivo { get; set; } = true;
        /// <summary>
        /// Starts with the same colours PerformClickArmazenadosDispositivo sets, with recurring
        /// cards not allowed and the default card menu shown.
        /// </summary>
        public CartoesUsuarioViewModel() : base()
        {
            EditarCartaoRecorrente = new Command(EditarRecorrente);
            EditarCartao = new Command(EditarCartaoDispositivo);
            AddCartaoRecorrente = new Command(AdicionaCartaoRecorrente);
            CorTextoArmazenadosDispositivo = BaseApp.configuracoes.aplicacao.corPadrao;
            CorTextoRecorrente = "#808080";
            BackgroundColorLineArmazenadosDispositivo = BaseApp.configuracoes.aplicacao.corPadrao;
            BackgroundColorLineRecorrente = "#d3d3d3";
            PermiteCartaoRecorrente = false;
            MenuCartoesPadrao = true;
        }
        bool menuCartoesPadrao { get; set; }
        public bool MenuCartoesPadrao
        {
            get { return menuCartoesPadrao; }
            set { menuCartoesPadrao = value; OnPropertyChanged(nameof(MenuCartoesPadrao)); }
        }
        bool permiteCartaoRecorrente { get; set; }
        public bool PermiteCartaoRecorrente
        {
            get { return permiteCartaoRecorrente; }
            set { permiteCartaoRecorrente = value; OnPropertyChanged(nameof(PermiteCartaoRecorrente)); }
        }
        bool isVisibleRecorrente { get; set; }
        public bool IsVisibleRecorrente
        {
            get { return isVisibleRecorrente; }
            set { isVisibleRecorrente = value; OnPropertyChanged(nameof(IsVisibleRecorrente)); }
        }

        public bool IsVisibleArmazenadosDispositivo
        {
            get { return isVisibleArmazenadosDispositivo; }
            set { isVisibleArmazenadosDispositivo = value; OnPropertyChanged(nameof(IsVisibleArmazenadosDispositivo)); }
        }
        bool possuiCartaoRecorrenteCadastrado { get; set; }
        public bool PossuiCartaoRecorrenteCadastrado
        {
            get { return possuiCartaoRecorrenteCadastrado; }
            set { possuiCartaoRecorrenteCadastrado = value; OnPropertyChanged(nameof(PossuiCartaoRecorrenteCadastrado)); }
        }
        bool isVisibleBtnAddRecorrente { get; set; }
        public bool IsVisibleBtnAddRecorrente
        {
            get { return isVisibleBtnAddRecorrente; }
            set { isVisibleBtnAddRecorrente = value; OnPropertyChanged(nameof(IsVisibleBtnAddRecorrente)); }
        }

        /// <summary>
        /// Must be called after construction to decide which recurring-card state the page shows.
        /// Errors are reported in an alert, and the flags keep their previous values.
        /// </summary>
        public async System.Threading.Tasks.Task carregaCartaoRecorrente()
        {
            try
            {
                ExibirCaixaProcessamento();

                var cliente = BaseApp.DadosCartao; // dados armazenados no login

                IxvoZa.Associado.Apis.APIPagamentoCartao apiPagamentoCartao = new IxvoZa.Associado.Apis.APIPagamentoCartao();

                var cartaoRecorrente = await apiPagamentoCartao.RecuperaCartaoRecorrente();
                // Only a card with a non-empty Numero counts as saved; anything else, including
                // null, shows the add button instead.
                if (cartaoRecorrente != null && !string.IsNullOrEmpty(cartaoRecorrente.Numero))
                {
                    // Each encrypted field is decrypted separately. The decrypted Validade must be
                    // 4 or 6 characters long: the first two become the month and the last two the
                    // year, so the middle two of a 6-character value are dropped, and any other
                    // length leaves both empty. A decrypted CpfTitular reading "null" in any
                    // letter case becomes empty. The upper-cased name is split on whitespace for
                    // the buyer's first and last names, so a one-word name fills both.
                    PagamentoCartaoCredito cartao = new PagamentoCartaoCredito()
                    {
                        cartao = new CartaoDeCredito()
                        {
                            CodigoSeguranca = !string.IsNullOrEmpty(cartaoRecorrente.CodigoSeguranca) ? IxvoZa.Core.Criptografia.DesencriptarInterno(cartaoRecorrente.CodigoSeguranca) :  "",
                            ExpiracaoMes = !string.IsNullOrEmpty(cartaoRecorrente.Validade) && (IxvoZa.Core.Criptografia.DesencriptarInterno(cartaoRecorrente.Validade).Length == 6 || IxvoZa.Core.Criptografia.DesencriptarInterno(cartaoRecorrente.Validade).Length == 4) ? IxvoZa.Core.Criptografia.DesencriptarInterno(cartaoRecorrente.Validade).Substring(0,2) : string.Empty,
                            ExpiracaoAno = !string.IsNullOrEmpty(cartaoRecorrente.Validade) && (IxvoZa.Core.Criptografia.DesencriptarInterno(cartaoRecorrente.Validade).Length == 6 || IxvoZa.Core.Criptografia.DesencriptarInterno(cartaoRecorrente.Validade).Length == 4) ? IxvoZa.Core.Criptografia.DesencriptarInterno(cartaoRecorrente.Validade).Substring(IxvoZa.Core.Criptografia.DesencriptarInterno(cartaoRecorrente.Validade).Length - 2, 2) : string.Empty,
                            Nome = !string.IsNullOrEmpty(cartaoRecorrente.Nome) ? IxvoZa.Core.Criptografia.DesencriptarInterno(cartaoRecorrente.Nome).ToUpper() : "",
                            Numero = !string.IsNullOrEmpty(cartaoRecorrente.Numero) ? IxvoZa.Core.Criptografia.DesencriptarInterno(cartaoRecorrente.Numero).Replace(" ","") : "" ,
                            CpfTitular = !string.IsNullOrEmpty(cartaoRecorrente.CpfTitular) ? (!IxvoZa.Core.Criptografia.DesencriptarInterno(cartaoRecorrente.CpfTitular).ToLower().Equals("null") ? IxvoZa.Core.Criptografia.DesencriptarInterno(cartaoRecorrente.CpfTitular) : "")  : "",
                            Bandeira = cartaoRecorrente.Bandeira,
                        },
                        comprador = new Comprador()
                        {
                            email = BaseApp.Email,
                            primeiroNome = !string.IsNullOrEmpty(cartaoRecorrente.Nome) ? IxvoZa.Core.Criptografia.DesencriptarInterno(cartaoRecorrente.Nome).Split().First() : "",
                            ultimoNome = !string.IsNullOrEmpty(cartaoRecorrente.Nome) ? IxvoZa.Core.Criptografia.DesencriptarInterno(cartaoRecorrente.Nome).Split().Last() : ""
                        }
                    };
                    // The card is stored before the flags change, so views bound to
                    // PossuiCartaoRecorrenteCadastrado already have data when they appear.
                    CartaoRecorrente = cartao;
                    IsVisibleBtnAddRecorrente = false;
                    PossuiCartaoRecorrenteCadastrado = true;

                }
                else
                {
                    IsVisibleBtnAddRecorrente = true;
                    PossuiCartaoRecorrenteCadastrado = false;
                }
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "Ok");
            }
            finally
            {
                OcultarCaixaProcessamento();
            }
        }
        

        /// <summary>
        /// A configured page type needs a public constructor that takes a PagamentoCartaoCredito.
        /// If it has none, Activator throws and the catch shows the message.
        /// </summary>
        public virtual async void EditarRecorrente()
        {
            try
            {
                await pagina.Navigation.PushAsync(BaseApp.configuracoes.pagEditaCartaoRecorrenteUsuario != null ?  (Page)Activator.CreateInstance(BaseApp.configuracoes.pagEditaCartaoRecorrenteUsuario, new object[] { CartaoRecorrente }) : new PagEditarCartaoRecorrenteUsuario(CartaoRecorrente));
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Opens a card saved on the device for editing.
        /// </summary>
        public virtual async void EditarCartaoDispositivo(object item)
        {
            await pagina.Navigation.PushAsync(new PagEditarCartaoUsuario((PagamentoCartaoCredito)item));
        }

        /// <summary>
        /// Replaces the base class's add action. A configured page type needs a parameterless
        /// constructor.
        /// </summary>
        public override async void AdicionaCartao()
        {
            await pagina.Navigation.PushAsync(BaseApp.configuracoes.pagCadastroCartao != null ? (Page)Activator.CreateInstance(BaseApp.configuracoes.pagCadastroCartao) : new PagCadastroCartao());
        }

        /// <summary>
        /// Same pattern as AdicionaCartao, using the recurring-card registration page type or its
        /// default.
        /// </summary>
        public async void AdicionaCartaoRecorrente()
        {
            await pagina.Navigation.PushAsync(BaseApp.configuracoes.pagCadastroCartaoRecorrente != null ? (Page)Activator.CreateInstance(BaseApp.configuracoes.pagCadastroCartaoRecorrente) : new PagCadastroCartaoRecorrente());
        }

        #region STRING

        private string corTextoArmazenadosDispositivo;
        public string CorTextoArmazenadosDispositivo
        {
            get { return corTextoArmazenadosDispositivo; }
            set { corTextoArmazenadosDispositivo = value; OnPropertyChanged(nameof(CorTextoArmazenadosDispositivo)); }
        }

        private string corTextoRecorrente;
        public string CorTextoRecorrente
        {
            get { return corTextoRecorrente; }
            set { corTextoRecorrente = value; OnPropertyChanged(nameof(CorTextoRecorrente)); }
        }

        private string backgroundColorLineArmazenadosDispositivo;
        public string BackgroundColorLineArmazenadosDispositivo
        {
            get { return backgroundColorLineArmazenadosDispositivo; }
            set { backgroundColorLineArmazenadosDispositivo = value; OnPropertyChanged(nameof(BackgroundColorLineArmazenadosDispositivo)); }
        }

        private string backgroundColorLineRecorrente;
        public string BackgroundColorLineRecorrente
        {
            get { return backgroundColorLineRecorrente; }
            set { backgroundColorLineRecorrente = value; OnPropertyChanged(nameof(BackgroundColorLineRecorrente)); }
        }

        #endregion

        #region FONT ATTRIBUTES
        private FontAttributes fontAtributesArmazenadosDispositivo;
        public FontAttributes FontAtributesArmazenadosDispositivo
        {
            get { return fontAtributesArmazenadosDispositivo; }
            set { fontAtributesArmazenadosDispositivo = value; OnPropertyChanged(nameof(FontAtributesArmazenadosDispositivo)); }
        }

        private FontAttributes fontAtributesRecorrente;
        public FontAttributes FontAtributesRecorrente
        {
            get { return fontAtributesRecorrente; }
            set { fontAtributesRecorrente = value; OnPropertyChanged(nameof(FontAtributesRecorrente)); }
        }

        #endregion

        #region ClickCommand

        private Command clickArmazenadosDispositivo;
        /// <summary>
        /// Built on the first read, and the same instance is returned afterwards, so bindings
        /// always share one command.
        /// </summary>
        public System.Windows.Input.ICommand ClickArmazenadosDispositivo
        {
            get
            {
                if (clickArmazenadosDispositivo == null)
                {
                    clickArmazenadosDispositivo = new Command(PerformClickArmazenadosDispositivo);
                }

                return clickArmazenadosDispositivo;
            }
        }

        /// <summary>
        /// Marks the device-stored view as active: main colour and bold for its text, grey for the
        /// other, and its list visible in place of the recurring one.
        /// </summary>
        private void PerformClickArmazenadosDispositivo()
        {
            CorTextoArmazenadosDispositivo = BaseApp.configuracoes.aplicacao.corPadrao;
            CorTextoRecorrente = "#808080";

            FontAtributesArmazenadosDispositivo = FontAttributes.Bold;
            FontAtributesRecorrente = FontAttributes.None;

            BackgroundColorLineArmazenadosDispositivo = BaseApp.configuracoes.aplicacao.corPadrao;
            BackgroundColorLineRecorrente = "#d3d3d3";

            IsVisibleRecorrente = false;
            IsVisibleArmazenadosDispositivo = true;
        }

        private Command clickRecorrente;
        public System.Windows.Input.ICommand ClickRecorrente
        {
            get
            {
                if (clickRecorrente == null)
                {
                    clickRecorrente = new Command(PerformClickRecorrente);
                }

                return clickRecorrente;
            }
        }
        /// <summary>
        /// Mirror of PerformClickArmazenadosDispositivo: the recurring view takes the main colour
        /// and bold text and becomes visible, while the device list is hidden.
        /// </summary>
        private void PerformClickRecorrente()
        {
            CorTextoArmazenadosDispositivo = "#808080";
            CorTextoRecorrente = BaseApp.configuracoes.aplicacao.corPadrao;

            FontAtributesRecorrente = FontAttributes.Bold;
            FontAtributesArmazenadosDispositivo = FontAttributes.None;

            BackgroundColorLineRecorrente = BaseApp.configuracoes.aplicacao.corPadrao;
            BackgroundColorLineArmazenadosDispositivo = "#d3d3d3";

            IsVisibleRecorrente = true;
            IsVisibleArmazenadosDispositivo = false;
        }


        #endregion

    }
}
