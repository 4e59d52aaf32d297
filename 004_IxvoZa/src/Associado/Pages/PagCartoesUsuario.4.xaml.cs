using IxvoZa.Associado.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagCartoesUsuario : ContentPage
    {
        /// <summary>
        /// Page sets its own view model, so each new page instance gets fresh card state.
        /// </summary>
        public PagCartoesUsuario()
        {
            InitializeComponent();
            // Set after InitializeComponent; the delete button's Reference bindings read this
            // context.
            BindingContext = new CartoesUsuarioViewModel();
        }
    }
}
