/*
 * Page whose code builds a DadosCartaoUsuarioViewModel from the given Fatura, sets it as the
 * binding context, and gives the view model a reference back to this page.
 */
using Messier16.Forms.Controls;
using Rg.Plugins.Popup.Services;
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Controls;
using IxvoZa.Core.Models;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PagDadosCartaoUsuario : ContentPage
	{
		public DadosCartaoUsuarioViewModel dadosCartaoUsuarioViewModel { get; set; }
		public PagDadosCartaoUsuario(Fatura fatura)
		{
			InitializeComponent();
			NavigationPage.SetBackButtonTitle(this, "");
			// Bindings and code share this one view model instance.
			BindingContext = dadosCartaoUsuarioViewModel = new DadosCartaoUsuarioViewModel(fatura);
			dadosCartaoUsuarioViewModel.pagina = this;
		}
	}
}
