/*
 * Shows a modal list of Uf items from UfViewModel and reloads it filtered by the search bar text.
 * Tapping an item passes it to ModalHandler subscribers and closes the modal.
 */
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Models;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UfPage : ContentPage
    {
        public event EventHandler ModalHandler;
        readonly UfViewModel ufViewModel;

        public UfPage()
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");

            BindingContext = ufViewModel = new UfViewModel();
            ufViewModel.pagina = this;
            // Starts the unfiltered load without awaiting it, so the page appears before the list
            // fills.
            ufViewModel.CarregaUf("").ConfigureAwait(false);
        }

        async void Uf_Tapped(System.Object sender, ItemTappedEventArgs e)
        {
            var uf = (sender as ListView).SelectedItem as Uf;
            (sender as ListView).SelectedItem = null;
            // Subscribers get the chosen Uf as the sender argument, not the page.
            ModalHandler?.Invoke(uf, EventArgs.Empty);
            await Navigation.PopModalAsync(true);
        }

        async void SearchBar_TextChanged(System.Object sender, TextChangedEventArgs e)
        {
            var searchBar = (SearchBar)sender;
            // Each text change triggers a new load.
            await ufViewModel.CarregaUf(searchBar.Text);
        }
    }
}
