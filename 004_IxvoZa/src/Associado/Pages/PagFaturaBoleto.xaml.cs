/*
 * Shows a payment-slip page for one invoice by building a Fatura from the id and due date, binding
 * it through a FaturaBoletoViewModel that also holds this page, then starting the typeable-line
 * load.
 */
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagFaturaBoleto : ContentPage
    {
        FaturaBoletoViewModel faturaViewModel;
        public PagFaturaBoleto(int faturaId, string vencimento, string valorFinal, bool isBoleto)
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");

            var fat = new Fatura();
            fat.id = faturaId;
            fat.vencimento = vencimento;
            BindingContext = faturaViewModel = new FaturaBoletoViewModel(fat, valorFinal, isBoleto);
            faturaViewModel.pagina = this;
            // Runs only after the binding context and page reference are set.
            faturaViewModel.OnCarregarLinhaDigitavel(faturaId, vencimento);
        }
    }
}
