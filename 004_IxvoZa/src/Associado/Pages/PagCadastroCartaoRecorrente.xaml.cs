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
        public CadastroCartaoRecorrenteViewModel editarCartaoUsuarioViewModel { get; set; }

        public PagCadastroCartaoRecorrente()
        {
            InitializeComponent();

            editarCartaoUsuarioViewModel = new CadastroCartaoRecorrenteViewModel();
          
            NavigationPage.SetBackButtonTitle(this, "");

            maskAnoMesVencimento.Mask = "XX/XX";

            this.BindingContext = editarCartaoUsuarioViewModel;
          
            // The view model keeps a reference back to this page.
            editarCartaoUsuarioViewModel.pagina = this;
         
        }
       
        private async void EntryNumeroCartao_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                editarCartaoUsuarioViewModel.ExibirCaixaProcessamento();

                // The entry's mask inserts spaces ("XXXX XXXX XXXX XXXX"), so they are stripped
                // before counting digits; 13 digits is the shortest number sent for brand lookup.
                if (!string.IsNullOrEmpty(editarCartaoUsuarioViewModel.NumeroCartao) && editarCartaoUsuarioViewModel.NumeroCartao.Replace(" ","").Length >= 13)
                {


                    var api = new APIPagamentoCartao();

                    var cartao = await api.VerificaBandeiraCartao(editarCartaoUsuarioViewModel.NumeroCartao.Replace(" ", ""));

                    if (cartao == null)
                    {
                        // The red border stays until the entry is focused again, where it is reset
                        // to transparent.
                        editarCartaoUsuarioViewModel.NumeroBackGroundColor = Color.Red;

                        editarCartaoUsuarioViewModel.ImagemLogo = string.Empty;
                        editarCartaoUsuarioViewModel.NumeroInvalido = true;

                    }
                    else
                    {
                        // The logo image source is the brand name lower-cased plus "_logo", so a
                        // brand's image resource must follow that naming.
                        editarCartaoUsuarioViewModel.ImagemLogo = cartao.ds_bandeira.ToLower() + "_logo";
                        editarCartaoUsuarioViewModel.NumeroInvalido = false;

                    }

                }
                else
                {
                    // A short or empty number clears the logo but leaves NumeroInvalido and the
                    // border colour as they were.
                    editarCartaoUsuarioViewModel.ImagemLogo = string.Empty;
                }



            }
            catch (Exception ex)
            {

                await DisplayAlert("Erro", ex.Message, "OK");
            }
            finally
            {
                // Runs on success and failure so the processing box never stays open.
                editarCartaoUsuarioViewModel.OcultarCaixaProcessamento();
            }

        }


    
        private void EntryNumeroCartao_Focused(object sender, FocusEventArgs e)
        {
            editarCartaoUsuarioViewModel.NumeroBackGroundColor = Color.Transparent;
        }
    }
}
