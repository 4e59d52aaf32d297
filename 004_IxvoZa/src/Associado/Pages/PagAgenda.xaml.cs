/*
 * Sets up the schedule page: on construction it records an access in the background, takes its
 * title from the configured menu item whose type matches this page, and binds a view model that
 * starts loading entries. Choosing an entry either opens the booked-times page for it or shows an
 * alert, then clears the selection so the same entry can be chosen again.
 */
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;
using IxvoZa.Associado.ViewModels;
using IxvoZa.Associado.Apis;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagAgenda : ContentPage
    {
        /// <summary>
        /// Also holds a reference back to this page.
        /// </summary>
        AgendaViewModel paginaViewModel;

        public PagAgenda()
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");

            // Runs on a thread-pool task so registration does not hold up page construction;
            // failures are only written to the console.
            System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    new APIAutenticacao().registrarAcesso(3);
                }
                catch (System.Exception e)
                {
                    System.Console.WriteLine(e);
                }
            });

            // Configuração: título da página
            var nomeMenu = BaseApp.configuracoes?.aplicacao?.menu?.itens?.FirstOrDefault(obj => obj.Tipo == this.GetType())?.Titulo;

            // Keeps the XAML title unless a matching menu item has a non-empty title.
            if (!string.IsNullOrEmpty(nomeMenu))
                Title = nomeMenu;

            paginaViewModel = new AgendaViewModel();
            paginaViewModel.pagina = this;
            BindingContext = paginaViewModel;
            // Loading starts only after the view model has the page and is bound.
            paginaViewModel.OnCarregarItens();
        }

        async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem != null)
            {
                try
                {
                    // A non-AgendaDependente item throws here and is shown by the catch alert.
                    var agenda = (AgendaDependente)e.SelectedItem;

                    if (agenda.podeMarcar)
                    {
                        var pagina = new PagAgendaHorariosMarcados(Title, agenda);
                        await Navigation.PushAsync(pagina);
                    }
                    else
                    {
                        // A null or empty message falls back to the generic contact text.
                        if (string.IsNullOrEmpty(agenda.mensagemMarcacao))
                        {
                            await DisplayAlert("", "Por favor, entre em contato conosco através da Central de Atendimento.", "OK");
                        }
                        else
                        {
                            await DisplayAlert("", agenda.mensagemMarcacao, "OK");
                        }
                    }
                }
                catch(System.Exception err)
                {
                    await DisplayAlert("Agenda", err.Message, "OK");
                }
                finally
                {
                    (sender as ListView).SelectedItem = null;
                }
            }
        }
    }
}
