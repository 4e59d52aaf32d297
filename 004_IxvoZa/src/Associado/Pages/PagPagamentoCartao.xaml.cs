/*
 * Card payment page for one invoice: it builds a view model from the invoice, binds to it, gives
 * the view model a reference back to the page, and loads cards whenever the page appears.
 */
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagPagamentoCartao : ContentPage
    {
        public PagamentocartaoViewModel pagamentoCartaoViewModel { get; set; }
        public PagPagamentoCartao(Fatura fatura)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = pagamentoCartaoViewModel = new PagamentocartaoViewModel(fatura);
            pagamentoCartaoViewModel.pagina = this;
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // This runs on every appearance, not once, so the cards reload each time the user
            // returns to this page.
            await pagamentoCartaoViewModel.CarregaCartoes();
        }
    }
}
