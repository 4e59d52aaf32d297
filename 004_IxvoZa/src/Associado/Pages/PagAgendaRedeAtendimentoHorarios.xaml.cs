/*
 * Shows the time slots for a chosen care-network schedule: it builds the view model, wires the
 * first two toolbar items to the view model's map and confirm commands, hands over the page and
 * search parameters, starts loading, then binds the page to the view model.
 */
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PagAgendaRedeAtendimentoHorarios : ContentPage
	{
		AgendaRedeAtendimentoHorariosViewModel paginaViewModel;

		public PagAgendaRedeAtendimentoHorarios(int dependenteId, int especialidadeId,  AgendaRedeAtendimento agendaRedeAtendimento, string observacao)
		{
			InitializeComponent();

			NavigationPage.SetBackButtonTitle(this, "");

			paginaViewModel = new AgendaRedeAtendimentoHorariosViewModel();

			// The XAML must declare at least two toolbar items, in this order, and
			// InitializeComponent must run first.
			ToolbarItems[0].Command = paginaViewModel.AbrirMapa;
			ToolbarItems[1].Command = paginaViewModel.Confirmar;

			paginaViewModel.pagina = this;

			// Parametros recebidos para buscar a agenda
			paginaViewModel.DependenteId = dependenteId;
			paginaViewModel.EspecialidadeId = especialidadeId;
			paginaViewModel.AgendaRedeAtendimento = agendaRedeAtendimento;
			paginaViewModel.observacao = observacao;

			paginaViewModel.OnCarregarItens();

			BindingContext = paginaViewModel;
		}

	}
}
