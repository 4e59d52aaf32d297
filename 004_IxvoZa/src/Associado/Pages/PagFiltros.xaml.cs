/*
 * Shows a modal list of filter items and reports the one the user taps through the ItemSelecionado
 * delegate, along with the view model's Tipo, then closes itself. The page is built in one of two
 * ways. Given lookup ids, it uses the view model created by the XAML, which loads the items in the
 * background. Given a ready list, it builds a new view model from that list.
 */
using IxvoZa.Core;
using IxvoZa.Associado.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagFiltros : ContentPage
    {
        private FiltrosViewModel paginaViewModel;
        public ItemSelecionadoHandler ItemSelecionado;

        public PagFiltros(string tipo, int dependenteId, int estadoId, int cidadeId, int especialidadeId)
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");

            // The cast relies on the XAML declaring a FiltrosViewModel as BindingContext, and
            // throws otherwise.
            paginaViewModel = (FiltrosViewModel)BindingContext;
            paginaViewModel.pagina = this;
            paginaViewModel.Tipo = tipo;
            paginaViewModel.DependenteId = dependenteId;
            paginaViewModel.EstadoId = estadoId;
            paginaViewModel.CidadeId = cidadeId;
            paginaViewModel.EspecialidadeId = especialidadeId;

            // Loading runs on a thread-pool task and is not awaited, so the constructor returns
            // before the items arrive.
            Task.Run(async () => await paginaViewModel.OnCarregarItens());
        }

        public PagFiltros(List<FiltroItem> listaItens)
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");

            paginaViewModel = new FiltrosViewModel();
            paginaViewModel.pagina = this;
            BindingContext = paginaViewModel;

            // The list is copied into a new ObservableCollection, so later changes to listaItens
            // do not show on the page.
            paginaViewModel.Itens = new System.Collections.ObjectModel.ObservableCollection<FiltroItem>(listaItens);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Hides the keyboard through a platform service whenever the page leaves view.
            DependencyService.Get<IAplicacao>().ocultarTeclado();
        }

        private async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Resetting SelectedItem to null in the finally block fires this handler again with
            // null, and this check ignores that second call.
            if (e.SelectedItem != null)
            {
                try
                {
                    var item = (FiltroItem)e.SelectedItem;
                    if (ItemSelecionado != null)
                        ItemSelecionado(paginaViewModel.Tipo, item);
                    // Assumes the page was pushed modally; an exception here or in the
                    // subscriber's handler is shown as an alert instead.
                    await Navigation.PopModalAsync();
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Filtros", ex.Message, "OK");
                }
                finally
                {
                    ((ListView)sender).SelectedItem = null;
                }
            }
        }

        public delegate void ItemSelecionadoHandler(string tipo, FiltroItem item);
    }

    public class FiltroItem
    {
        public int id { get; set; }
        public string nome { get; set; }
        /// <summary>
        /// Starts as an empty dictionary, so it is not null unless reassigned.
        /// </summary>
        public IDictionary<string, string> chaves { get; set; } = new Dictionary<string, string>();
    }
}
