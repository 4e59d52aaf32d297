using Plugin.Media.Abstractions;
using System;
using IxvoZa.Core.Models;
using IxvoZa.Core;
using System.Windows.Input;
using IxvoZa.Associado.Pages;
using IxvoZa.Associado.Apis;
using System.Net.Mail;
using IxvoZa.Planos.Associado;
using Xamarin.Forms;
using IxvoZa.Planos.Associado.Pages;

namespace IxvoZa.Associado.ViewModels
{
    /// <summary>
    /// Menu view model: holds the member shown on the main page and opens each detail page for that
    /// same member.
    /// </summary>
    public class PinssMenuViewModel : PageViewModel
    {
        public PinssMenuViewModel()
        {
            //Command Botões
            BtnInformacoes = new Command(OnExibeInformacoes);
            BtnCobertura = new Command(OnExibeCobertura);
            BtnUtilizacao = new Command(OnExibeUtilizacao);
            BtnPagamentos = new Command(OnExibePagamentos);
            BtnSolicitacoes = new Command(OnExibeSolicitacoes);
        }

        #region Propriedades Tela Principal / Menu
        /// <summary>
        /// Cor da Caixa (Frame) por padrão é a mesma cor do Aplicativo
        /// </summary>
        private string backgroundColorBtn = BaseApp.configuracoes.aplicacao.corPadrao;
        public string BackgroundColorBtn
        {
            get { return backgroundColorBtn; }
            set { backgroundColorBtn = value; OnPropertyChanged(nameof(BackgroundColorBtn)); }
        }

        /// <summary>
        /// Backing store for Dependente; it stays null until CarregaDadosDependente succeeds, so
        /// the menu commands must not run before that.
        /// </summary>
        private Dependente dependente { get; set; }
        /// <summary>
        /// Dados do Beneficiário da tela principal / Menu
        /// </summary>
        public Dependente Dependente { get { return dependente; } set { dependente = value; OnPropertyChanged(nameof(Dependente)); } }

        /// <summary>
        /// Commandos de ações dos botões da tela principal
        /// </summary>
        public ICommand BtnInformacoes { get; set; }
        public ICommand BtnCobertura { get; set; }
        public ICommand BtnUtilizacao { get; set; }
        public ICommand BtnPagamentos { get; set; }
        public ICommand BtnSolicitacoes { get; set; }
        #endregion
        #region Ações dos botões do menu
        /// <summary>
        /// Ação do botão informações. Exibe a tela de informações para o Beneficiario do menu / principal
        /// </summary>
        public async void OnExibeInformacoes()
        {
            // async void: an exception from navigation is not caught here and goes to the
            // synchronization context.
            await pagina.Navigation.PushAsync(new PagPinssInformacoes(dependente));
        }

        /// <summary>
        /// Ação do botão Cobertura. Exibe a cobertura do beneficiário  do menu / principal
        /// </summary>
        public async void OnExibeCobertura()
        {
            await pagina.Navigation.PushAsync(new PagCobertura(dependente));
        }

        /// <summary>
        /// Ação do botão Utilização. Exibe a ficha clinica do beneficiário do menu / principal
        /// </summary>
        public async void OnExibeUtilizacao()
        {
            // Unlike the other pages this one receives only the id, and it throws
            // NullReferenceException if no member has been loaded yet.
            await pagina.Navigation.PushAsync(new PagFichaClinica(dependente.id));
        }

        /// <summary>
        /// Ação do botão Pagamentos. Exibe os pagamentos / faturas do beneficiário do menu / principal
        /// </summary>
        public async void OnExibePagamentos()
        {
            // Invoices and support requests are not tied to the selected member; these pages are
            // built without it.
            await pagina.Navigation.PushAsync(new PagFaturas());
        }

        /// <summary>
        /// Ação do botão Solicitação. Exibe a página de chamados do beneficiário do menu / principal
        /// </summary>
        public async void OnExibeSolicitacoes()
        {
            await pagina.Navigation.PushAsync(new PagChamados());
        }
        #endregion



        #region Eventos

        /// <summary>
        /// Carrega as informações do dependente na tela principal
        /// </summary>
        public virtual async void CarregaDadosDependente(bool exibeCaixaProcessamento = true)
        {
            try
            {
                if (exibeCaixaProcessamento)
                {
                    ExibirCaixaProcessamento();
                }

                APIDependente api = new APIDependente();
                var ret = await api.dependentePinSS();
                // An empty name is treated as "member not found"; a null return would instead
                // throw here and land in the catch.
                if (string.IsNullOrEmpty(ret.nome))
                {
                    await pagina.DisplayAlert("", "Dependente nao encontrado.", "Ok");

                    // Replaces the whole main page with the home screen, which drops this menu
                    // from the navigation stack.
                    if (BaseApp.configuracoes.usarMasterPage)
                    {
                        Application.Current.MainPage = new PagMaster { Detail = new NavigationPage(new PagInicial()) };
                    }
                    else
                    {
                        Application.Current.MainPage = new NavigationPage(new PagPrincipal());
                    }
                }
                else
                {
                    // The first assignment is overwritten at once; only ret ends up bound.
                    Dependente = new Dependente();
                    Dependente = ret;
                }
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "Ok");
            }
            finally
            {
                // Hides the box only when this call showed it, so a box opened by the caller stays
                // visible.
                if (exibeCaixaProcessamento)
                {
                    OcultarCaixaProcessamento();
                }
            }
        }

        #endregion
    }
}
