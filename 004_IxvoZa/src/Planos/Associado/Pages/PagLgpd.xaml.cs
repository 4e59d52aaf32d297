/*
 * Popup page that creates its own view model, gives it this page and the passed URL, then binds to
 * it.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxvoZa.Associado.ViewModels;

namespace IxvoZa.Planos.Associado.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PagLgpd : PopupPage
	{
        LgpdViewModel paginaVM;       

        public PagLgpd (string url)
		{
			InitializeComponent ();

            paginaVM = new LgpdViewModel();
            paginaVM.pagina = this;
            paginaVM.Url = url;
            // Set last, so the bindings first read a view model that already holds the page and
            // URL.
            BindingContext = paginaVM;            
		}
	}
}
