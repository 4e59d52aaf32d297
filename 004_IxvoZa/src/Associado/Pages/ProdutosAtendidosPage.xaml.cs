/*
 * Builds a page that binds a view model created from the given id, gives the view model a
 * reference to the page, and starts loading products.
 */
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProdutosAtendidosPage : ContentPage
    {
        public ProdutosAtendidosViewModel produtosAtendidosViewModel { get; set; }

        public ProdutosAtendidosPage(int id)
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = produtosAtendidosViewModel = new ProdutosAtendidosViewModel(id);
            // Assigned before CarregaProdutos runs, so pagina is already set during that call.
            produtosAtendidosViewModel.pagina = this;
            produtosAtendidosViewModel.CarregaProdutos();
        }
    }
}
