using IxvoZa.Associado.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagCartoesUsuario : ContentPage
    {
        public PagCartoesUsuario()
        {
            InitializeComponent();
            // Each page instance gets a fresh view model that its XAML bindings read.
            BindingContext = new CartoesUsuarioViewModel();
        }
    }
}
