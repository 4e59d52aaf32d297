/*
 * Shows one Chamado's messages: the constructor wires toolbar commands from the XAML-created view
 * model, hands it this page and the chamado, then loads messages once. A flag set from outside
 * makes OnAppearing reload them once.
 */
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagChamado : ContentPage
    {
        private ChamadoViewModel chamadoViewModel;

        public PagChamado(Chamado chamado)
        {
            InitializeComponent();

            // An empty title here removes the back-button text on pages pushed on top of this one.
            NavigationPage.SetBackButtonTitle(this, "");

            // BindingContext is the ChamadoViewModel the XAML creates, so this must follow
            // InitializeComponent; the toolbar indexes 0 (Interação) and 1 (Arquivos) follow the
            // XAML order.
            chamadoViewModel = (ChamadoViewModel)BindingContext;
            ToolbarItems[0].Command = chamadoViewModel.IncluirInteracao;
            ToolbarItems[1].Command = chamadoViewModel.VisualizarArquivos;
            chamadoViewModel.pagina = this;
            chamadoViewModel.Chamado = chamado;
            chamadoViewModel.OnCarregarMensagens();
        }

        /// <summary>
        /// When true, the next OnAppearing reloads the messages and then clears this flag.
        /// </summary>
        public bool atualizarMensagens { get; set; }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (atualizarMensagens)
            {
                chamadoViewModel.OnCarregarMensagens();
                // The flag is cleared after reloading, so later appearances skip the reload until
                // it is set again.
                atualizarMensagens = false;
            }
        }
    }
}
