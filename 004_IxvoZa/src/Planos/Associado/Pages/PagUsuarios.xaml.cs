/*
 * Lists the associate's dependents and opens one when it is tapped, with the view model given this
 * page and told to load in normal-list mode. After each tap the list selection is cleared.
 */
using IxvoZa.Associado.Pages;
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Models;
using System;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Planos.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagUsuarios : ContentPage
    {
        DependentesViewModel dependentesViewModel;

        AcoesDependente acao = AcoesDependente.LISTA_NORMAL;
        public PagUsuarios()
        {
            InitializeComponent();

            // An empty title leaves the back button on pages pushed from here without text.
            NavigationPage.SetBackButtonTitle(this, "");

            dependentesViewModel = new DependentesViewModel();
            dependentesViewModel.pagina = this;
            // Acao is set before OnCarregarItens starts loading.
            dependentesViewModel.Acao = acao;
            dependentesViewModel.OnCarregarItens();
            this.BindingContext = dependentesViewModel;
        }

        private async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem in the finally block raises this event again with null, and
            // this check ignores that pass, so the same row can be tapped again.
            if(e.SelectedItem != null)
            {
                try
                {
                    PagDependente pagina = new PagDependente((Dependente)e.SelectedItem, false);

                    await Navigation.PushAsync(pagina);
                    
                }
                catch(Exception ex)
                {
                    // Any failure while building or pushing the detail page is shown to the user
                    // as an alert.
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
