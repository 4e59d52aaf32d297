/*
 * Shows the user's cards through a view model bound as the page's context. Each time the page
 * appears, it reloads the cards. If both the app setting and the company API allow it, it also
 * loads the recurring card and switches the view model from the default card menu to
 * recurring-card mode. On any error it shows the message and closes the page.
 */
using System;
using IxvoZa.Associado.ViewModels;
using IxvoZa.Planos.Associado;
using IxvoZa.Planos.Associado.Apis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagCartoesUsuario : ContentPage
    {
        private CartoesUsuarioViewModel cartoesUsuarioViewModel { get; set; }

        public PagCartoesUsuario()
        {
            InitializeComponent();

            cartoesUsuarioViewModel = new CartoesUsuarioViewModel();
            cartoesUsuarioViewModel.pagina = this;

            this.BindingContext = cartoesUsuarioViewModel;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on each appearance, so coming back to this page reloads the cards.
            await CarregaCartoes();
        }

        /// <summary>
        /// Carrega os dados dos cartões
        /// </summary>
        private async System.Threading.Tasks.Task CarregaCartoes()
        {
            try
            {
                await cartoesUsuarioViewModel.CarregaCartoes();

                cartoesUsuarioViewModel.ExibirCaixaProcessamento();

                // Recurring-card mode needs both the local setting and the API check to be true;
                // otherwise both flags are left unchanged.
                if (BaseApp.configuracoes.ConfigApp.AlteraCartaoRecorrente)
                {
                    APIEmpresa apiEmpresa = new APIEmpresa();

                    if (await apiEmpresa.verificaSeEmpresaAlteraCartaoRecorrente())
                    {
                        await cartoesUsuarioViewModel.carregaCartaoRecorrente();

                        cartoesUsuarioViewModel.PermiteCartaoRecorrente = true;
                        cartoesUsuarioViewModel.MenuCartoesPadrao = false;
                    }
                    
                }
            }
            catch (Exception execao)
            {
                await this.DisplayAlert("", execao.Message, "Ok");
                // Once the alert is dismissed, the page is removed from the navigation stack.
                await this.Navigation.PopAsync();
            }
            finally
            {
                // Runs after success or failure, even after the page was popped, so the processing
                // box is hidden on both paths.
                cartoesUsuarioViewModel.OcultarCaixaProcessamento();
            }
        }
    }
}
