/*
 * Shows a searchable list of Bairro items that BairroViewModel loads for the given cidadeId, and
 * passes the tapped item to ModalHandler subscribers before closing the modal. The view model
 * holds a reference back to this page, starts with an empty filter, and reloads on each search bar
 * change.
 */
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BairroPage : ContentPage
    {
        
        private readonly BairroViewModel BairroViewModel;

        public event EventHandler ModalHandler;

        /// <summary>
        /// When no cidadeId is passed, the view model receives -1.
        /// </summary>
        public BairroPage(int cidadeId = -1)
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");

            BindingContext = this.BairroViewModel = new BairroViewModel(cidadeId);

            BairroViewModel.pagina = this;

            BairroViewModel.CarregaBairros("");

        }


        async void Bairro_Tapped(object sender, ItemTappedEventArgs e)
        {
            // The selected item must be read before the selection is set to null below.
            Bairro bairroSelecionado = (sender as ListView).SelectedItem as Bairro;

            (sender as ListView).SelectedItem = null;

            // Subscribers get the Bairro as the sender, or null if the item is not a Bairro. They
            // run before the modal is popped.
            ModalHandler?.Invoke(bairroSelecionado, EventArgs.Empty);
            
            await Navigation.PopModalAsync(true);
        }


        void Bairro_TextChanged(object sender, TextChangedEventArgs e)
        {
            SearchBar searchBar = (SearchBar)sender;
            // Each text change reloads the list using the full current text.
            BairroViewModel.CarregaBairros(searchBar.Text);
        }

    }
}
