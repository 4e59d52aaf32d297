/*
 * Sets up a popup page that builds its own view model, gives it a reference back to this page, and
 * then binds the page to it.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxvoZa.Associado.ViewModels;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagAtualizarContato : PopupPage
    {
        AtualizarContatoViewModel paginaViewModel;

        public PagAtualizarContato()
        {
            InitializeComponent();
            paginaViewModel = new AtualizarContatoViewModel();
            // The page reference is set before BindingContext, so the view model already holds it
            // when bindings first read from it.
            paginaViewModel.pagina = this;
            this.BindingContext = paginaViewModel;
        }
    }
}
