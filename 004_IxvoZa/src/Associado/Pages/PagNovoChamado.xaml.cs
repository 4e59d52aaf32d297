/*
 * Sets up a Xamarin.Forms page backed by a NovoChamadoViewModel, with three constructors that
 * differ only in which subject ids they preset. Each one builds the XAML components, takes its
 * title from the configured menu item whose Tipo matches this page's type, gives the view model a
 * reference back to the page, calls OnAtualizarAssuntos and then binds.
 */
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Configuracao;
using IxvoZa.Planos.Associado;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PagNovoChamado : ContentPage
	{
		/// <summary>
		/// The page creates and owns this view model, which also becomes its BindingContext.
		/// </summary>
		NovoChamadoViewModel novoChamadoViewModel;

		public PagNovoChamado()
		{
			{
				InitializeComponent();
				// Only this constructor clears the back-button title.
				NavigationPage.SetBackButtonTitle(this, "");

				// If any configuration link is null or no menu item matches, the title is null and
				// the title from the XAML stays.
				var title = BaseApp.configuracoes?.aplicacao?.menu?.itens?.FirstOrDefault(obj => obj.Tipo == this.GetType())?.Titulo;
				if (!string.IsNullOrEmpty(title)) Title = title;

				novoChamadoViewModel = new NovoChamadoViewModel();
				novoChamadoViewModel.pagina = this;
				novoChamadoViewModel.OnAtualizarAssuntos();

				// Binding happens last, after the view model is fully set up.
				BindingContext = novoChamadoViewModel;
			}
		}

		public PagNovoChamado(int assuntoId)
		{
			{
				InitializeComponent();

				var title = BaseApp.configuracoes?.aplicacao?.menu?.itens?.FirstOrDefault(obj => obj.Tipo == this.GetType())?.Titulo;
				if (!string.IsNullOrEmpty(title)) Title = title;

				novoChamadoViewModel = new NovoChamadoViewModel();
				novoChamadoViewModel.pagina = this;
				// The id is set before OnAtualizarAssuntos runs, so that call already sees it.
				novoChamadoViewModel.AssuntoId = assuntoId;
				novoChamadoViewModel.OnAtualizarAssuntos();

				BindingContext = novoChamadoViewModel;
			}
		}

		public PagNovoChamado(int assuntoId, int assuntoDetalhadoId)
		{
			{
				InitializeComponent();

				var title = BaseApp.configuracoes?.aplicacao?.menu?.itens?.FirstOrDefault(obj => obj.Tipo == this.GetType())?.Titulo;
				if (!string.IsNullOrEmpty(title)) Title = title;

				novoChamadoViewModel = new NovoChamadoViewModel();
				novoChamadoViewModel.pagina = this;
				novoChamadoViewModel.AssuntoId = assuntoId;
				// Both ids are assigned before the refresh call.
				novoChamadoViewModel.AssuntoDetalhadoId = assuntoDetalhadoId;
				novoChamadoViewModel.OnAtualizarAssuntos();

				BindingContext = novoChamadoViewModel;
			}
		}
	}
}
