/*
 * Builds the agenda filter page, passing the dependent, location and note to the XAML-created view
 * model and refreshing location in the background when one is given.
 */
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Models;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PagAgendaFiltros : ContentPage
	{
		AgendaFiltrosViewModel paginaViewModel;

		public PagAgendaFiltros(AgendaDependente dependente, Localizacao localizacao, string observacao)
		{
			InitializeComponent();

			NavigationPage.SetBackButtonTitle(this, "");

			// Relies on InitializeComponent having set BindingContext, and the cast throws if it
			// holds another type.
			paginaViewModel = (AgendaFiltrosViewModel)this.BindingContext;
			paginaViewModel.pagina = this;
			paginaViewModel.Dependente = dependente;
			paginaViewModel.OutrosLocais = localizacao is null;
			paginaViewModel.observacao = observacao;
			if (localizacao is not null)
			{
				// Runs without awaiting, so the constructor returns before the location update
				// finishes.
				Task.Run(() => {
					paginaViewModel.AtualizarLocalizacao(localizacao);
				});
			}
		}
	}
}
