/*
 * Shows an invoice payment page: the constructor builds a Fatura from the id, due date and final
 * amount, binds it through a FaturaViewModel and picks one of two layouts. If the app config
 * enables Pix and this invoice allows Pix, a payment-type selector is shown; otherwise the payable
 * line is loaded right away.
 */
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagFatura : ContentPage
    {
        FaturaViewModel faturaViewModel;

        public PagFatura(int faturaId, string vencimento, string valorFinal, bool isBoleto, bool isPix)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = faturaViewModel = new FaturaViewModel(new Fatura()
            {
                id = faturaId,
                vencimento = vencimento,
                valorFinal = valorFinal
            }, valorFinal, isBoleto);

            // Gives the view model a reference back to this page.
            faturaViewModel.pagina = this;

            // A missing ExibePix setting counts as false, so Pix stays hidden.
            if (BaseApp.configuracoes.ConfigApp.ExibePix.GetValueOrDefault() && isPix)
            {
                grdSelecionaTipoPagamento.IsVisible = true;
                stlPadrao.IsVisible = false;
                faturaViewModel.IsPix = isPix;
                faturaViewModel.IsCartao = BaseApp.configuracoes.ConfigApp.ExibeCartao;
            }
            else
            {
                // Only this path loads the payable line up front.
                faturaViewModel.OnCarregarLinhaDigitavel(faturaId, vencimento);
                grdSelecionaTipoPagamento.IsVisible = false;
                stlPadrao.IsVisible = true;
            }
        }
    }
}
