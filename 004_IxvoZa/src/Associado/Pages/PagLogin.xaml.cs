/*
 * A Xamarin.Forms login page that passes credentials and app settings to the LoginViewModel in its
 * binding context, and opens the help popup, first-access page or a browser link from tap
 * handlers. The constructor with credentials fills Login and Senha and can start authentication by
 * itself. The parameterless constructor instead shows FrmAindaNaoECliente when the conhecaoNos
 * setting is non-empty.
 */
using System;
using IxvoZa.Planos.Associado;
using Rg.Plugins.Popup.Services;
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxvoZa.Core.Controls;
using IxvoZa.Core.Extensions;
using Xamarin.Essentials;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagLogin : ContentPage
    {
        LoginViewModel loginViewModel;

        public PagLogin(String login = "", String senha = "", Boolean logar = false)
        {
            try
            {
                InitializeComponent();
                // Copies the requested width, as the other constructor does: Width is 0 until the
                // first layout pass.
                txtLogin.WidthRequest = txtSenha.WidthRequest;
                NavigationPage.SetHasNavigationBar(this, false);
                // The XAML must set a LoginViewModel as BindingContext, or this cast throws;
                // pagina then gives the view model a reference back to this page.
                loginViewModel = (LoginViewModel)BindingContext;
                loginViewModel.pagina = this;
                loginViewModel.Login = login;
                loginViewModel.Senha = senha;
                loginViewModel.ExibirAjudaSenha = BaseApp.configuracoes.ConfigApp.exibirAjudaSenha;
                // Runs last, so the queued authentication reads the Login and Senha already set
                // above.
                LogarAutomatico(logar);                
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public PagLogin()
        {
            try
            {
                InitializeComponent();
                
                txtLogin.WidthRequest = txtSenha.WidthRequest;
                NavigationPage.SetHasNavigationBar(this, false);
                loginViewModel = (LoginViewModel)BindingContext;
                loginViewModel.pagina = this;
                loginViewModel.ExibirAjudaSenha = BaseApp.configuracoes.ConfigApp.exibirAjudaSenha;
                // Only this constructor sets the frame's visibility; the other one leaves the XAML
                // value.
                FrmAindaNaoECliente.IsVisible = !string.IsNullOrEmpty(BaseApp.configuracoes.conhecaoNos);                
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        void LogarAutomatico(Boolean logar)
        {
            if (logar)
            {
                loginViewModel.logarAutomatico = true;
                // Queued on the main thread, so the caller makes this page the main page before the
                // login starts: a fast answer would otherwise sign in first and be covered by it.
                Device.BeginInvokeOnMainThread(loginViewModel.OnAutenticar);
            }
          
        }

        async void EsqueciMinhaSenha_Tapped(System.Object sender, System.EventArgs e)
        {
            // pagEsqueciMinhaSenha holds a Type, built through its parameterless constructor and
            // cast to PopupPage; when it is null, the default PagEsqueciMinhaSenha is shown.
            await PopupNavigation.Instance.PushAsync(BaseApp.configuracoes.pagEsqueciMinhaSenha != null ? (Rg.Plugins.Popup.Pages.PopupPage)Activator.CreateInstance(BaseApp.configuracoes.pagEsqueciMinhaSenha) : new PagEsqueciMinhaSenha());
        }

        async void PrimeiroAcesso_Tapped(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new IxvoZa.Planos.Associado.Pages.PagPrimeiroAcesso());
        }

        async void Link_Tapped(object sender, System.EventArgs e)
        {
            // Uses conhecaoNosUrl when set; otherwise siteLogin, falling back to site when
            // siteLogin is empty.
            await Browser.OpenAsync(string.IsNullOrEmpty(BaseApp.configuracoes.conhecaoNosUrl) ? !string.IsNullOrEmpty(BaseApp.configuracoes.aplicacao.siteLogin) ? BaseApp.configuracoes.aplicacao.siteLogin : BaseApp.configuracoes.aplicacao.site : BaseApp.configuracoes.conhecaoNosUrl);
        }
    }
}
