/*
 * Shows a notification's details and keeps the survey answers in its view model in step with the
 * controls. The constructor builds the view model, binds it, hands it this page and starts loading
 * questions without awaiting. The handlers then copy check box, radio and text input back into the
 * view model.
 */
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Controls;
using IxvoZa.Core.Models;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagNotificacaoDetalhe : ContentPage
    {
        public DetalheNotificacaoViewModel detalhesNotificacaoViewModel { get; set; }

        public PagNotificacaoDetalhe(Notificacao notificacao)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");

            this.BindingContext = this.detalhesNotificacaoViewModel = new DetalheNotificacaoViewModel(notificacao);
            this.detalhesNotificacaoViewModel.pagina = this;
            // A notification that carries a survey shows its questions above the message.
            this.detalhesNotificacaoViewModel.CarregaPerguntaAsync();
        }

        private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            var checkBox = (CheckBox)sender;
            var gridPai = (Grid)checkBox.Parent;
            // Relies on each check box sitting in a Grid whose second child is the answer label.
            var lblResposta = (Label)gridPai.Children[1]; //pegando label que contém informação da resposta
            // Answers are matched by label text, so only the first answer with that description is
            // updated.
            detalhesNotificacaoViewModel.PerguntasCheck.FirstOrDefault(obj => obj.DescricaoResposta == lblResposta.Text).Selecionado = checkBox.IsChecked;
            //atualiza se respota está selecionada
        }
        private void BindableRadioGroup_CheckedChanged(object sender, int e)
        {
           var radio = ((CustomRadioButton)sender);

            if(radio == null || radio.Id == -1)
            {
                return;
            }

            // Clearing every option first leaves exactly the clicked answer selected.
            detalhesNotificacaoViewModel.PerguntasRadio.ForEach(opcao =>
                {
                    opcao.Selecionado = false;
                });

            detalhesNotificacaoViewModel.PerguntasRadio.FirstOrDefault(obj => obj.DescricaoResposta == radio.Text).Selecionado = true;
        }

        private void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each keystroke replaces the stored answer with the entry's full current text.
            detalhesNotificacaoViewModel.PerguntaText = resposta.Text;
        }
    }
}
