/*
 * Opens as a popup page whose view model gets the page itself, platform flags and the resend flag,
 * then becomes the binding context for the compiled XAML.
 */
using Rg.Plugins.Popup.Pages;
using IxvoZa.Associado.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagAvaliacaoApp : PopupPage
    {
        AvaliacaoAppViewModel paginaViewModel;

        public PagAvaliacaoApp(bool reenvio)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");

            paginaViewModel = new AvaliacaoAppViewModel();

            paginaViewModel.pagina = this;
            paginaViewModel.iOS = Device.RuntimePlatform == Device.iOS;
            paginaViewModel.Android = Device.RuntimePlatform == Device.Android;
            paginaViewModel.reenvio = reenvio;

            // Assigned after every view model value is set, so bindings see those values when
            // first applied.
            BindingContext = paginaViewModel;
        }

        
    }
}
