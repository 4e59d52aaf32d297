/*
 * Page where a card for recurring charges is entered and its brand is checked as the number is
 * typed. The constructor creates the view model, binds the page to it and hands it a reference
 * back to this page. When the card-number entry loses focus, a processing box is shown and the
 * digits are sent to the payment API. The result sets a brand logo, or marks the number invalid
 * with a red background. Refocusing the entry clears that background.
 */
using System;
using IxvoZa.Associado.Apis;
using IxvoZa.Planos.Associado.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagCadastroCartaoRecorrente : ContentPage
    {
        /// <summary>
        /// This view model is the page's binding context and is shared with the event handlers
        /// below.
        /// </summary>
        public CadastroCartaoRecorrenteViewModel cadastroCartaoRecorrenteViewModel { get; set; }

        public PagCadastroCartaoRecorrente()
        {
            InitializeComponent();

            cadastroCartaoRecorrenteViewModel = new CadastroCartaoRecorrenteViewModel();
          
            NavigationPage.SetBackButtonTitle(this, "");

            // Restricts the expiry entry to two two-character groups separated by a slash.
            maskAnoMesVencimento.Mask = "XX/XX";

            this.BindingContext = cadastroCartaoRecorrenteViewModel;
          
            cadastroCartaoRecorrenteViewModel.pagina = this;
         
        }
       
        private async void EntryNumeroCartao_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                cadastroCartaoRecorrenteViewModel.ExibirCaixaProcessamento();

                // Spaces are stripped before counting, so "4111 1111 1111 1" has 13 digits and is
                // checked. Shorter input only clears the logo and leaves NumeroInvalido and the
                // colour unchanged.
                if (!string.IsNullOrEmpty(cadastroCartaoRecorrenteViewModel.NumeroCartao) && cadastroCartaoRecorrenteViewModel.NumeroCartao.Replace(" ","").Length >= 13)
                {


                    var api = new APIPagamentoCartao();

                    var bandeiraCartao = await api.VerificaBandeiraCartao(cadastroCartaoRecorrenteViewModel.NumeroCartao.Replace(" ", ""));

                    if (bandeiraCartao == null)
                    {
                        // The red background stays until the entry is focused again.
                        cadastroCartaoRecorrenteViewModel.NumeroBackGroundColor = Color.Red;

                        cadastroCartaoRecorrenteViewModel.ImagemLogo = string.Empty;
                        cadastroCartaoRecorrenteViewModel.NumeroInvalido = true;

                    }
                    else
                    {
                        // For example, a brand of "Visa" gives the image name "visa_logo".
                        cadastroCartaoRecorrenteViewModel.ImagemLogo = bandeiraCartao.ds_bandeira.ToLower() + "_logo";
                        cadastroCartaoRecorrenteViewModel.NumeroInvalido = false;

                    }

                }
                else
                {
                    cadastroCartaoRecorrenteViewModel.ImagemLogo = string.Empty;
                }



            }
            catch (Exception ex)
            {

                // An API failure or any other exception is shown as an alert, and the finally
                // block still hides the processing box.
                await DisplayAlert("Erro", ex.Message, "OK");
            }
            finally
            {
                cadastroCartaoRecorrenteViewModel.OcultarCaixaProcessamento();
            }

        }


    
        private void EntryNumeroCartao_Focused(object sender, FocusEventArgs e)
        {
            cadastroCartaoRecorrenteViewModel.NumeroBackGroundColor = Color.Transparent;
        }
    }
}
