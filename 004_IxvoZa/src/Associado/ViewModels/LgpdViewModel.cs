using System;
using System.Windows.Input;
using IxvoZa.Planos.Associado;
using IxvoZa.Planos.Associado.Apis;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace IxvoZa.Associado.ViewModels
{
    /// <summary>
    /// LGPD terms popup: shows the terms page and records the member's acceptance.
    /// </summary>
    public class LgpdViewModel : PopupPageViewModel
    {
        string url;
        /// <summary>
        /// Address of the terms, shown in the popup's WebView.
        /// </summary>
        public string Url { get => url; set { url = value; OnPropertyChanged(nameof(Url)); } }

        public ICommand CmdAceitar { get; set; }

        public LgpdViewModel() : base()
        {
            CmdAceitar = new Command(OnAceitar);
        }

        /// <summary>
        /// The popup closes only after the server has stored the acceptance; a failure keeps it
        /// open with an error alert.
        /// </summary>
        private async void OnAceitar()
        {
            try
            {
                ExibirCaixaProcessamento();
                var api = new APILgpd();
                await api.salvarDadosUsuario();
                BaseApp.LgpdAceita = true;
                await PopupNavigation.Instance.PopAsync(true);
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "OK");
            }
            finally
            {
                OcultarCaixaProcessamento();
            }
        }
    }
}
