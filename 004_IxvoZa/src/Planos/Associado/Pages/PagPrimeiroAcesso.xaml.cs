/*
 * Creates a Xamarin.Forms page and binds its XAML controls to a new PrimeiroAcessoViewModel, which
 * also gets a reference back to this page.
 */
using IxvoZa.Planos.Associado.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Planos.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagPrimeiroAcesso : ContentPage
    {
        private readonly PrimeiroAcessoViewModel primeiroAcessoViewModel;

        public PagPrimeiroAcesso()
        {
            InitializeComponent();

            primeiroAcessoViewModel = new PrimeiroAcessoViewModel();
            primeiroAcessoViewModel.pagina = this;

            // Assigned last, so bindings resolve against a view model that already holds its page
            // reference.
            BindingContext = primeiroAcessoViewModel;
        }
    }
}
