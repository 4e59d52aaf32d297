/*
 * Fills an edit screen with a stored card's data and checks the typed number when its entry loses
 * focus. The constructor copies the card fields from the payment object into a new view model,
 * binds it and gives it a reference to the page. On unfocus, numbers of 13 or more digits go to
 * VerificaBandeiraCartao, whose result sets the logo and the invalid flag. A null result turns the
 * field red until it is focused again.
 */
using IxvoZa.Associado.Apis;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagEditarCartaoUsuario : ContentPage
    {
        /// <summary>
        /// Both event handlers read and write this instance, so the constructor must set it before
        /// any focus event.
        /// </summary>
        public EditarCartaoUsuarioViewModel editarCartaoUsuarioViewModel { get; set; }
        public PagEditarCartaoUsuario(PagamentoCartaoCredito pagamentoCartao)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            editarCartaoUsuarioViewModel = new EditarCartaoUsuarioViewModel();
            editarCartaoUsuarioViewModel.NumeroCartao = pagamentoCartao.cartao.Numero.Replace(" ", "");
            editarCartaoUsuarioViewModel.CodigoSeguranca = pagamentoCartao.cartao.CodigoSeguranca;
            editarCartaoUsuarioViewModel.NomeImpresso = pagamentoCartao.cartao.Nome;
            editarCartaoUsuarioViewModel.AnoMesVencimento = pagamentoCartao.cartao.ExpiracaoMes + pagamentoCartao.cartao.ExpiracaoAno;
            editarCartaoUsuarioViewModel.pagamentoCartaoCredito = pagamentoCartao;
            editarCartaoUsuarioViewModel.ImagemLogo = pagamentoCartao.cartao.ImagemLogo;
            editarCartaoUsuarioViewModel.CpfTitularCartao = pagamentoCartao.cartao.CpfTitular;
            maskAnoMesVencimento.Mask = "XX/XX";
            // Set after every field is copied, so the first binding pass sees the filled values.
            BindingContext = editarCartaoUsuarioViewModel;
            editarCartaoUsuarioViewModel.pagina = this;
        }

        private async void EntryNumeroCartao_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                editarCartaoUsuarioViewModel.ExibirCaixaProcessamento();
                if (!string.IsNullOrEmpty(editarCartaoUsuarioViewModel.NumeroCartao))
                {
                    // Only digits count. "4111 1111 1111 1" becomes 13 characters and is looked
                    // up, while 12 digits fall through and clear the logo.
                    if (editarCartaoUsuarioViewModel.NumeroCartao.Replace(" ", "").Length >= 13)
                    {
                        APIPagamentoCartao apipagamento = new APIPagamentoCartao();

                        var bandeiraCartao = await apipagamento.VerificaBandeiraCartao(editarCartaoUsuarioViewModel.NumeroCartao.Replace(" ", ""));

                        if (bandeiraCartao == null)
                        {
                            editarCartaoUsuarioViewModel.NumeroBackGroundColor = Color.Red;
                            editarCartaoUsuarioViewModel.ImagemLogo = string.Empty;
                            editarCartaoUsuarioViewModel.NumeroInvalido = true;
                            return;
                        }

                        // The logo name is the lowercased ds_bandeira plus "_logo", so "ABC"
                        // yields "abc_logo".
                        editarCartaoUsuarioViewModel.ImagemLogo = bandeiraCartao.ds_bandeira.ToLower() + "_logo";
                        editarCartaoUsuarioViewModel.Bandeira = bandeiraCartao.ds_bandeira;
                        editarCartaoUsuarioViewModel.NumeroInvalido = false;
                        return;
                    }
                }

                editarCartaoUsuarioViewModel.ImagemLogo = string.Empty;

            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", ex.Message, "OK");
            }
            finally
            {
                // Runs on every path, including both early returns and a failed lookup, so the
                // processing box is always hidden.
                editarCartaoUsuarioViewModel.OcultarCaixaProcessamento();
            }

        }


        private void EntryNumeroCartao_Focused(object sender, FocusEventArgs e)
        {
            editarCartaoUsuarioViewModel.NumeroBackGroundColor = Color.Transparent;
        }
    }
}
