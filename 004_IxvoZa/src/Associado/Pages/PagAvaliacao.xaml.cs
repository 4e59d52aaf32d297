/*
 * Hosts the evaluation screen and hands all work to an AvaliacaoViewModel, which becomes the
 * binding context. The view model is built either from a Procedimento or from a push click-action
 * value, which it then looks up. Three visibility flags switch the layout between the default menu
 * and a full-screen image with a close button. The page's handlers confirm a "not attended" answer
 * and return from the image view to the menu.
 */
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagAvaliacao : ContentPage
    {
        AvaliacaoViewModel avaliacaoViewModel { get; set; }

        public PagAvaliacao(Procedimento procedimento)
        {
            InitializeComponent();

            // An empty title leaves the back button on pages pushed from this one without text.
            NavigationPage.SetBackButtonTitle(this, "");

            avaliacaoViewModel = new AvaliacaoViewModel(procedimento);
            // The view model receives the page before any push lookup starts.
            avaliacaoViewModel.pagina = this;
            avaliacaoViewModel.IsVisibleMenuPadrao = true;
            avaliacaoViewModel.IsVisibleImagemAvaliacao = false;
            avaliacaoViewModel.IsVisibleBtnFechar = false;

            BindingContext = avaliacaoViewModel;
        }
        public PagAvaliacao(string clickActionValue, bool avaliacaoPush = false)
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");

            // No visibility flags are set here, so the view model's own defaults apply.
            avaliacaoViewModel = new AvaliacaoViewModel(avaliacaoPush, false);

            avaliacaoViewModel.pagina = this;

            buscaAcaoPush(clickActionValue);

            BindingContext = avaliacaoViewModel;

        }

        public PagAvaliacao(string clickActionValue, bool avaliacaoPush = false, bool imagemAvaliacao = false)
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");

            avaliacaoViewModel = new AvaliacaoViewModel(avaliacaoPush, imagemAvaliacao);

            // The image layout needs both flags. For example, (value, true, false) still gets the
            // default menu.
            if (avaliacaoPush && imagemAvaliacao)
            {
                NavigationPage.SetHasNavigationBar(this, false);
                avaliacaoViewModel.IsVisibleMenuPadrao = false;
                avaliacaoViewModel.IsVisibleImagemAvaliacao = true;
                avaliacaoViewModel.IsVisibleBtnFechar = true;
            }
            else 
            {
                avaliacaoViewModel.IsVisibleMenuPadrao = true;
                avaliacaoViewModel.IsVisibleImagemAvaliacao = false;
                avaliacaoViewModel.IsVisibleBtnFechar = false;
            }

            avaliacaoViewModel.pagina = this;

            buscaAcaoPush(clickActionValue);

            BindingContext = avaliacaoViewModel;

        }
        /// <summary>
        /// Because this is async void, the constructor does not wait, so BindingContext is set
        /// while the lookup may still be running.
        /// </summary>
        private async void buscaAcaoPush(string clickActionValue)
        {
            await avaliacaoViewModel.verificaProcedimentoAvaliacaoPush(clickActionValue);
        }

        async void ShowConfirmDialog(object sender, System.EventArgs e)
        {
            
            try
            {
                var confirmado = await DisplayAlert("Avaliação", $"Você tem certeza que não foi atendido?", "Sim", "Não");
                if (confirmado)
                {
                    // Runs only when the user picks "Sim". Any exception from the call is shown in
                    // an alert.
                    await avaliacaoViewModel.Avaliacao(0);
                }
            }
            catch (System.Exception ex)
            {
                await DisplayAlert("", ex.Message, "Ok");
            }
        }

        private void ImageButton_Clicked(object sender, System.EventArgs e)
        {
            // The close-button flag is left unchanged.
            avaliacaoViewModel.IsVisibleMenuPadrao = true;
            avaliacaoViewModel.IsVisibleImagemAvaliacao = false;
        }
    }
}
