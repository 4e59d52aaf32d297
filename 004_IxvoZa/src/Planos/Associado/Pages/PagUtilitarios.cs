/*
 * Builds a compiled-XAML page and binds it to a new UtilitariosViewModel, which also holds a
 * reference back to this page.
 */
using IxvoZa.Planos.Associado.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Planos.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagUtilitarios : ContentPage
    {
        UtilitariosViewModel utilitariosViewModel;
        public PagUtilitarios()
        {
            InitializeComponent();
            utilitariosViewModel = new UtilitariosViewModel();
            // The page reference is set before the view model becomes the binding context.
            utilitariosViewModel.pagina = this;
            BindingContext = utilitariosViewModel;
        }
    }
}
