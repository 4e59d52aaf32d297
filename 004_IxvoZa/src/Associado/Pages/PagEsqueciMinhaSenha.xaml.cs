/*
 * Popup page that loads its XAML, then hands the page itself to the view model that the XAML set
 * as its binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxvoZa.Associado.ViewModels;
using Rg.Plugins.Popup.Pages;
namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagEsqueciMinhaSenha : PopupPage
    {
        private EsqueciMinhaSenhaViewModel paginaViewModel;

        public PagEsqueciMinhaSenha()
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");

            // This must follow InitializeComponent, since the cast relies on the XAML having set
            // BindingContext to this view model type.
            paginaViewModel = (EsqueciMinhaSenhaViewModel)this.BindingContext;
            paginaViewModel.pagina = this;
        }

    }
}
