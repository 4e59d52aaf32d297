/*
 * Shows a list of especialidades that the view model loads, first with an empty filter and then
 * with each search text. Tapping an item raises ModalHandler with that item as the sender, then
 * closes the page as a modal.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxvoZa.Associado.ViewModels;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EspecialidadePage : ContentPage
    {
        private readonly EspecialidadeViewModel especialidadeViewModel;

        public event EventHandler ModalHandler;

        public EspecialidadePage()
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");

            BindingContext = especialidadeViewModel = new EspecialidadeViewModel();
            // The view model gets this page before the first load runs.
            especialidadeViewModel.pagina = this;
            especialidadeViewModel.CarregaEspecialidades("");
        }

        private async void Especialidade_Tapped(object sender, ItemTappedEventArgs e)
        {
            var _especialidade = (sender as ListView).SelectedItem as Core.Models.Especialidade;
            (sender as ListView).SelectedItem = null;

            // Subscribers get the item before the modal is popped. It is null if the selection is
            // not an Especialidade.
            ModalHandler?.Invoke(_especialidade, EventArgs.Empty);
            await Navigation.PopModalAsync();
        }

        private void Especialidade_TextChanged(object sender, TextChangedEventArgs e)
        {
            SearchBar _Pesquisa = (SearchBar)sender;
            // Every text change reloads the list with the current search text.
            especialidadeViewModel.CarregaEspecialidades(_Pesquisa.Text);
        }
    }
}
