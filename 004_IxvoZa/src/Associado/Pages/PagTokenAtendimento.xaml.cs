/*
 * Page that binds to a TokenAtendimentoViewModel built for the given dependenteId, hands that view
 * model a reference to itself, and calls buscaTokenAtendimento whenever it appears.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxvoZa.Associado.ViewModels;
using Newtonsoft.Json;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagTokenAtendimento : ContentPage
    {
        TokenAtendimentoViewModel tokenAtendimentoViewModel;
        public PagTokenAtendimento(int dependenteId)
        {
            InitializeComponent();

            this.BindingContext = tokenAtendimentoViewModel = new TokenAtendimentoViewModel(dependenteId);
            tokenAtendimentoViewModel.pagina = this;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, so the fetch repeats each time the user navigates back to
            // this page.
            await tokenAtendimentoViewModel.buscaTokenAtendimento();
        }
    }
}
