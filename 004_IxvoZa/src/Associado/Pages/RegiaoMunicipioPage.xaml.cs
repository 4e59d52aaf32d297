/*
 * Lets the user pick a municipal region for a city: the view model loads the list, each search-box
 * change reloads it, and a tap hands the chosen region to ModalHandler before the modal closes.
 */
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages 
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegiaoMunicipioPage : ContentPage
    {
        private readonly RegiaoMunicipioViewModel regiaoMunicipioViewModel;

        public event EventHandler ModalHandler;

        public RegiaoMunicipioPage(int cidadeId)
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = regiaoMunicipioViewModel = new RegiaoMunicipioViewModel(cidadeId);
            this.regiaoMunicipioViewModel.pagina = this;
            regiaoMunicipioViewModel.CarregaRegiaoMunicipio("");
        }

        private async void RegiaoMunicipio_Tapped(object sender, ItemTappedEventArgs e)
        {
            // The item is read before the selection is cleared, since clearing it first would lose
            // the tapped region.
            RegiaoMunicipio regiao = (sender as ListView).SelectedItem as RegiaoMunicipio;
            ((ListView)sender).SelectedItem = null;
            // Subscribers receive the region as the sender argument, not inside the EventArgs.
            ModalHandler?.Invoke(regiao, EventArgs.Empty);
            await Navigation.PopModalAsync(true);
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            SearchBar searchBar = (SearchBar)sender;
            // Reloads on every keystroke, passing the box's current text as the filter.
            regiaoMunicipioViewModel.CarregaRegiaoMunicipio(searchBar.Text);
        }
    }
}
