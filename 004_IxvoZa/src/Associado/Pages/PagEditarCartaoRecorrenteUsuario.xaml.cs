using System;
using IxvoZa.Associado.Apis;
using IxvoZa.Planos.Associado.ViewModels;
using IxvoZa.Core.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagEditarCartaoRecorrenteUsuario : ContentPage
    {
        public EditarCartaoRecorrenteUsuarioViewModel editarCartaoUsuarioViewModel { get; set; }

        /// <summary>
        /// Page for replacing the recurring-payment card; the view model receives the current card
        /// and a back-reference to this page for its own use.
        /// </summary>
        public PagEditarCartaoRecorrenteUsuario(PagamentoCartaoCredito pagamentoCartao)
        {
            InitializeComponent();

            // An empty back-button title keeps the next page's back button from showing this
            // page's title.
            NavigationPage.SetBackButtonTitle(this, "");

            editarCartaoUsuarioViewModel = new EditarCartaoRecorrenteUsuarioViewModel(pagamentoCartao);
            BindingContext = editarCartaoUsuarioViewModel;

            editarCartaoUsuarioViewModel.pagina = this;
        }

        async void EntryNumeroCartao_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                editarCartaoUsuarioViewModel.ExibirCaixaProcessamento();

                // A value containing "*" is the masked stored number, so no brand lookup runs
                // until the user types a new one.
                if (!editarCartaoUsuarioViewModel.NumeroCartaoOfuscado.Contains("*"))
                {
                    // The mask inserts spaces, so length is counted on digits only; with fewer
                    // than 13 digits the logo is cleared without calling the API.
                    if (!string.IsNullOrEmpty(editarCartaoUsuarioViewModel.NumeroCartaoOfuscado) &&
                        editarCartaoUsuarioViewModel.NumeroCartaoOfuscado.Replace(" ", "").Length >= 13)
                    {
                        APIPagamentoCartao apiPagamentoCartao = new APIPagamentoCartao();
                        BandeiraCartao bandeiraCartao = await apiPagamentoCartao.VerificaBandeiraCartao(editarCartaoUsuarioViewModel.NumeroCartaoOfuscado.Replace(" ", ""));

                        // A null brand marks the number invalid: red border, no logo, error label
                        // shown.
                        if (bandeiraCartao == null)
                        {
                            editarCartaoUsuarioViewModel.NumeroBackGroundColor = Color.Red;
                            editarCartaoUsuarioViewModel.ImagemLogo = string.Empty;
                            editarCartaoUsuarioViewModel.NumeroInvalido = true;
                            return;
                        }

                        // The logo image name is the lowercased brand name plus "_logo", e.g.
                        // "Visa" gives "visa_logo".
                        editarCartaoUsuarioViewModel.ImagemLogo = bandeiraCartao.ds_bandeira.ToLower() + "_logo";
                        editarCartaoUsuarioViewModel.NumeroInvalido = false;
                    }
                    else
                    {
                        editarCartaoUsuarioViewModel.ImagemLogo = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", ex.Message, "OK");
            }
            finally
            {
                // Runs on every path, including the early return for an invalid number.
                editarCartaoUsuarioViewModel.OcultarCaixaProcessamento();
            }
        }

        private void EntryNumeroCartao_Focused(object sender, FocusEventArgs e)
        {
            editarCartaoUsuarioViewModel.NumeroBackGroundColor = Color.Transparent;

            // Focusing a masked value clears it so the user types a full new number instead of
            // editing asterisks.
            if (OBROVANEntryNumero.Text.StartsWith("*"))
            {
                OBROVANEntryNumero.Text = string.Empty;
                editarCartaoUsuarioViewModel.ImagemLogo = string.Empty;
            }
        }

        private void OBROVANEntryCodigoSeguranca_Focused(object sender, FocusEventArgs e)
        {
            if (OBROVANEntryCodigoSeguranca.Text.StartsWith("*"))
            {
                OBROVANEntryCodigoSeguranca.Text = string.Empty;
            }
        }
    }
}
