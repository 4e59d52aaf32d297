/*
 * Shows the service-network schedule entries that match the filters passed to the constructor, and
 * opens a times page for the entry the user taps. The constructor takes the view model from
 * BindingContext, copies the filters into it, then starts loading. The tap handler builds the next
 * page from the view model's dependent, specialty and note plus the tapped item.
 */
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagAgendaRedeAtendimento : ContentPage
    {
        AgendaRedeAtendimentoViewModel paginaViewModel;

        public PagAgendaRedeAtendimento(int dependenteId, int especialidadeId, int estadoId, int cidadeId, int bairroId,  DateTime dataInicial, DateTime dataFinal, string observacao)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            // The cast expects InitializeComponent to have set BindingContext to this view model
            // type, so it must come after that call.
            paginaViewModel = (AgendaRedeAtendimentoViewModel)BindingContext;
            paginaViewModel.pagina = this;

            paginaViewModel.DependenteId = dependenteId;
            paginaViewModel.EspecialidadeId = especialidadeId;
            paginaViewModel.EstadoId = estadoId;
            paginaViewModel.CidadeId = cidadeId;
            paginaViewModel.BairroId = bairroId;
            paginaViewModel.DataInicial = dataInicial;
            paginaViewModel.DataFinal = dataFinal;
            paginaViewModel.observacao = observacao;


            // Loading starts only after every filter is assigned, so it sees all of them.
            paginaViewModel.OnCarregarItens();
        }

        private async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

            // The finally block clears the selection so the same row can be tapped again; that
            // raises this event again with null, which this check ignores.
            if (e.SelectedItem != null)
            {
                try
                {
                    AgendaRedeAtendimento itemSelecionado = (AgendaRedeAtendimento)e.SelectedItem;
                    var page = new PagAgendaRedeAtendimentoHorarios(paginaViewModel.DependenteId, paginaViewModel.EspecialidadeId, itemSelecionado, paginaViewModel.observacao);

                    await Navigation.PushAsync(page);
                }
                catch (Exception ex)
                {
                    // Failures while casting or navigating are shown to the user, since an
                    // exception escaping this async void handler would not reach any caller.
                    await DisplayAlert("Erro", ex.Message, "OK");
                }
                finally
                {
                    ((ListView)sender).SelectedItem = null;
                }

            }
        }
    }
}
