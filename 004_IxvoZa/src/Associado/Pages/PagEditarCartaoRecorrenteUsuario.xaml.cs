/*
 * Lets the user replace the card on a recurring payment. The constructor wraps the given
 * PagamentoCartaoCredito in EditarCartaoRecorrenteUsuarioViewModel and binds the page to it, and
 * the handlers below read and set that view model's fields. A value containing "*" stands for the
 * stored card. Focusing a field clears such a value so a new one can be typed, and leaving the
 * number field looks up the card brand to set the logo or mark the number invalid.
 */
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
        public EditarCartaoRecorrenteUsuarioViewModel editarCartaoRecorrenteUsuarioViewModel { get; set; }

        public PagEditarCartaoRecorrenteUsuario(PagamentoCartaoCredito pagamentoCartao)
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");

            editarCartaoRecorrenteUsuarioViewModel = new EditarCartaoRecorrenteUsuarioViewModel(pagamentoCartao);
            BindingContext = editarCartaoRecorrenteUsuarioViewModel;

            // Gives the view model a reference back to this page through its pagina field.
            editarCartaoRecorrenteUsuarioViewModel.pagina = this;
        }

        async void EntryNumeroCartao_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                editarCartaoRecorrenteUsuarioViewModel.ExibirCaixaProcessamento();

                // A number still containing "*" is the masked stored card, so no lookup is done
                // and the logo is left unchanged.
                if (!editarCartaoRecorrenteUsuarioViewModel.NumeroCartaoOfuscado.Contains("*"))
                {
                    // Spaces are stripped before counting, so "4111 1111 1111 1" counts as 13
                    // digits and triggers the lookup.
                    if (!string.IsNullOrEmpty(editarCartaoRecorrenteUsuarioViewModel.NumeroCartaoOfuscado) &&
                        editarCartaoRecorrenteUsuarioViewModel.NumeroCartaoOfuscado.Replace(" ", "").Length >= 13)
                    {
                        APIPagamentoCartao apiPagamentoCartao = new APIPagamentoCartao();
                        BandeiraCartao bandeiraCartao = await apiPagamentoCartao.VerificaBandeiraCartao(editarCartaoRecorrenteUsuarioViewModel.NumeroCartaoOfuscado.Replace(" ", ""));

                        // No brand found gives a red background, no logo and the invalid flag. The
                        // finally block still hides the processing box after this return.
                        if (bandeiraCartao == null)
                        {
                            editarCartaoRecorrenteUsuarioViewModel.NumeroBackGroundColor = Color.Red;
                            editarCartaoRecorrenteUsuarioViewModel.ImagemLogo = string.Empty;
                            editarCartaoRecorrenteUsuarioViewModel.NumeroInvalido = true;
                            return;
                        }

                        // The logo name is the lowercased brand plus a suffix, so a brand "Visa"
                        // gives "visa_logo".
                        editarCartaoRecorrenteUsuarioViewModel.ImagemLogo = bandeiraCartao.ds_bandeira.ToLower() + "_logo";
                        editarCartaoRecorrenteUsuarioViewModel.NumeroInvalido = false;
                    }
                    else
                    {
                        // When the number is too short, only the logo is cleared and the invalid
                        // flag keeps its previous value.
                        editarCartaoRecorrenteUsuarioViewModel.ImagemLogo = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including in the brand lookup, is shown to the user as its message.
                await DisplayAlert("Erro", ex.Message, "OK");
            }
            finally
            {
                editarCartaoRecorrenteUsuarioViewModel.OcultarCaixaProcessamento();
            }
        }

        private void EntryNumeroCartao_Focused(object sender, FocusEventArgs e)
        {
            // Removes the red error background as soon as editing starts.
            editarCartaoRecorrenteUsuarioViewModel.NumeroBackGroundColor = Color.Transparent;

            // A leading "*" means the field still shows the masked card, so it is emptied along
            // with the logo.
            if (OBROVANEntryNumero.Text.StartsWith("*"))
            {
                OBROVANEntryNumero.Text = string.Empty;
                editarCartaoRecorrenteUsuarioViewModel.ImagemLogo = string.Empty;
            }
        }

        private void OBROVANEntryCodigoSeguranca_Focused(object sender, FocusEventArgs e)
        {
            // The masked security code is cleared in the same way so a new code can be typed.
            if (OBROVANEntryCodigoSeguranca.Text.StartsWith("*"))
            {
                OBROVANEntryCodigoSeguranca.Text = string.Empty;
            }
        }
    }
}
