/*
 * Shows a dependent's contacts in a Xamarin.Forms page bound to a new EditarDependenteViewModel,
 * which also gets the page and the dependent; the first toolbar item runs the view model's add
 * command, data reloads on every appearance, and tapping a contact asks before deactivating it.
 */
using Rg.Plugins.Popup.Pages;
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Planos.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagContatosUsuario : ContentPage
    {
        EditarDependenteViewModel EditarDependenteViewModel { get; set; }
        Dependente dep;

        public PagContatosUsuario(Dependente dependente)
        {
            InitializeComponent();

            BindingContext = EditarDependenteViewModel = new EditarDependenteViewModel();

            EditarDependenteViewModel.pagina = this;

            EditarDependenteViewModel.Dependente = dependente;

            // The page's XAML must declare at least one toolbar item, since index 0 is read here.
            ToolbarItems[0].Command = EditarDependenteViewModel.IncluirContatosUsuarioPag;

            this.dep = dependente;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, so returning from another page reloads the dependent's
            // data.
            EditarDependenteViewModel.CarregaDadosDependente(dep);
        }



        private async void Fone_Tapped(object sender, ItemTappedEventArgs e)
        {
            if (await DisplayAlert("Atenção!", "Desativar contato?", "Sim", "Não"))
            {
                // Items in the tapped list must be ContatoDep for this cast; answering "Não"
                // leaves the contact unchanged.
                EditarDependenteViewModel.DesativarContatoDependente((ContatoDep)e.Item);
            }
        }

    }
}
