/*
 * Builds an invoice holding only the id and due date, binds it to a view model that keeps a
 * reference back to this page, and starts loading the Pix copy-paste code in the background.
 */
using System;
using System.Threading.Tasks;
using IxvoZa.Core.Models;
using IxvoZa.Associado.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagFaturaPix : ContentPage
    {
        private FaturaPixViewModel faturaViewModel;

        public PagFaturaPix(int faturaId, string vencimento, string valorFinal, bool isBoleto)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");

            var fatura = new Fatura()
            {
                id = faturaId,
                vencimento = vencimento
            };

            BindingContext = faturaViewModel = new FaturaPixViewModel(fatura, valorFinal, isBoleto);
            faturaViewModel.pagina = this;

            // The load runs on a thread-pool task that is not awaited, so the constructor returns
            // before the code arrives.
            Task.Run(async () => await faturaViewModel.OnCarregarPixCopiaCola(faturaId));
        }
    }
}
