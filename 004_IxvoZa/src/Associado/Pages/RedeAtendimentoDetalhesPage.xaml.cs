/*
 * Builds the detail page for one service-network entry: a view model receives the page and the
 * entry, supplies the two toolbar commands and prepares the display before becoming the binding
 * context.
 */
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RedeAtendimentoDetalhesPage : ContentPage
    {
        private RedeAtendimentoDetalhesViewModel paginaViewModel;

        public RedeAtendimentoDetalhesPage(RedeAtendimento model)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");

            // ajusta menu com as opções disponíveis dentro da página
            paginaViewModel = new RedeAtendimentoDetalhesViewModel();
            paginaViewModel.pagina = this;
            paginaViewModel.RedeAtendimento = model;

            // informa comandos disponíveis na página
            this.ToolbarItems[0].Command = paginaViewModel.VisualizarLocalizacao;
            // Toolbar items are taken by index, so the toolbar must already hold at least two
            // items, in this order, or indexing throws.
            this.ToolbarItems[1].Command = paginaViewModel.Compartilhar;

            // configura exibição dos dados da filial           
            paginaViewModel.configuraExibicaoFilial();
            BindingContext = paginaViewModel;
        }
    }
}
