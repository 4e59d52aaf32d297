/*
 * Modal page that lists plans through a PlanoViewModel, reloads them as the search text changes,
 * and passes a tapped plan to ModalHandler subscribers before closing.
 */
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Models;
using System;
using Xamarin.Forms;

namespace IxvoZa.Associado.Pages
{
    public partial class PlanoPage : ContentPage
    {
        PlanoViewModel planoViewModel { get; set; }
        public event EventHandler ModalHandler;

        public PlanoPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = planoViewModel = new PlanoViewModel();
            planoViewModel.pagina = this;
            // The first load uses an empty filter and is not awaited, so the constructor returns
            // before the plans arrive.
            planoViewModel.CarregaPlanos("").ConfigureAwait(false);
        }

        async void Plano_Tapped(object sender, ItemTappedEventArgs e)
        {
            Plano Plano = (sender as ListView).SelectedItem as Plano;
            (sender as ListView).SelectedItem = null;

            // The chosen Plano is the event's sender, and subscribers get it before the modal is
            // popped.
            this.ModalHandler?.Invoke(Plano, EventArgs.Empty);

            await Navigation.PopModalAsync();
        }

        private async void Plano_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each text change reloads the list with the current search text.
            await planoViewModel.CarregaPlanos(((SearchBar)sender).Text);
        }
    }
}
