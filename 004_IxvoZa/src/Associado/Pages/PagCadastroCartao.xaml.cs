/*
 * Card-registration page bound to a card-data view model, built from an invoice or empty, which
 * gets a back-reference to the page. When the card-number field loses focus, the number is
 * stripped of spaces and, at 13 or more digits, sent to the card payment API to look up its brand,
 * which sets the logo, brand and invalid flag. A processing box covers the lookup.
 */
using IxvoZa.Associado.Apis;
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagCadastroCartao : ContentPage
    {
        public DadosCartaoUsuarioViewModel dadosCartaoUsuarioViewModel { get; set; }

        public PagCadastroCartao(Fatura fatura)
        {
            InitializeComponent();


            NavigationPage.SetBackButtonTitle(this, "");

            dadosCartaoUsuarioViewModel = new DadosCartaoUsuarioViewModel(fatura);
            // The view model receives its page before it becomes the binding context.
            dadosCartaoUsuarioViewModel.pagina = this;
            BindingContext = dadosCartaoUsuarioViewModel;
        }
        public PagCadastroCartao()
        {
            InitializeComponent();


            NavigationPage.SetBackButtonTitle(this, "");

            dadosCartaoUsuarioViewModel = new DadosCartaoUsuarioViewModel();
            dadosCartaoUsuarioViewModel.pagina = this;
            BindingContext = dadosCartaoUsuarioViewModel;
        }

        /// <summary>
        /// Because this is async void, exceptions are caught here and shown as an alert.
        /// </summary>
        internal async void EntryNumeroCartao_Unfocused(object sender, FocusEventArgs e)
        {
            
            try
            {
                dadosCartaoUsuarioViewModel.ExibirCaixaProcessamento();
                // A 13-digit number such as "4111 1111 1111 1" passes; 12 digits or fewer falls to
                // the else branch.
                if (!string.IsNullOrEmpty(dadosCartaoUsuarioViewModel.NumeroCartao) && dadosCartaoUsuarioViewModel.NumeroCartao.Replace(" ", "").Length >= 13)
                {
                    var api = new APIPagamentoCartao();
                    var bandeiraCartao = await api.VerificaBandeiraCartao(dadosCartaoUsuarioViewModel.NumeroCartao.Replace(" ", ""));
                    // No brand found means invalid: red background, no logo.
                    if (bandeiraCartao == null)
                    {
                        dadosCartaoUsuarioViewModel.NumeroBackGroundColor = Color.Red;
                        dadosCartaoUsuarioViewModel.ImagemLogo = string.Empty;
                        dadosCartaoUsuarioViewModel.NumeroInvalido = true;
                        return;
                    }
                    else
                    {
                        // A brand of "Visa" gives the image name "visa_logo".
                        dadosCartaoUsuarioViewModel.ImagemLogo = bandeiraCartao.ds_bandeira.ToLower() + "_logo";
                        dadosCartaoUsuarioViewModel.Bandeira = bandeiraCartao.ds_bandeira;
                        dadosCartaoUsuarioViewModel.NumeroInvalido = false;
                    }
                }
                else
                {
                    // A short or empty number clears only the logo; the invalid flag and colour
                    // stay as they were.
                    dadosCartaoUsuarioViewModel.ImagemLogo = string.Empty;
                    return;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", ex.Message, "OK");
            }
            finally
            {
                // Runs on every path, including the early returns.
                dadosCartaoUsuarioViewModel.OcultarCaixaProcessamento();
            }
        }

        private void EntryNumeroCartao_Focused(object sender, FocusEventArgs e)
        {
            // Clears any red highlight from a failed lookup while the user edits.
            dadosCartaoUsuarioViewModel.NumeroBackGroundColor = Color.Transparent;
        }
    }
}
