/*
 * A page that binds a view model built from the given RedeAtendimento list, then opens a details
 * page for whichever list row is tapped.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Controls;
using IxvoZa.Core.Models;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RedeAtendimentoFiltroPage : ContentPage
    {
        /// <summary>
        /// Used as the BindingContext, and it holds a reference back to this page.
        /// </summary>
        RedeAtendimentoFiltroViewModel redeAtendimentoFiltroViewModel;

        public RedeAtendimentoFiltroPage(List<RedeAtendimento> redeAtendimento)
        {
            InitializeComponent();

            // The empty title applies to the back button on pages pushed from this one.
            NavigationPage.SetBackButtonTitle(this, "");

            redeAtendimentoFiltroViewModel = new RedeAtendimentoFiltroViewModel(redeAtendimento, false)
            {
                pagina = this
            };

            BindingContext = redeAtendimentoFiltroViewModel;
        }

        private async void ListView_ItemSelected(System.Object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
        {
            // Clearing the selection in finally raises this event again with null; this check
            // ignores that second call and lets the same row be tapped again.
            if (e.SelectedItem != null)
            {
                try
                {
                    // An item that is not a RedeAtendimento fails the cast and ends in the alert
                    // below.
                    RedeAtendimentoDetalhesPage pagina = new RedeAtendimentoDetalhesPage((RedeAtendimento)e.SelectedItem);
                    await Navigation.PushAsync(pagina);
                }
                catch (Exception ex)
                {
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
