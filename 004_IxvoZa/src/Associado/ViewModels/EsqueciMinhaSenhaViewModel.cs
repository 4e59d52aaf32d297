/*
 * Drives the forgotten-password popup. The RecuperarSenha command runs OnRecuperarSenha, which
 * checks that Login is filled, strips it down to digits and commas, asks the API to start
 * recovery, shows the server's message and closes the popup.
 */
using IxvoZa.Associado.Apis;
using IxvoZa.Core.Models;
using System;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Rg.Plugins.Popup.Services;

namespace IxvoZa.Associado.ViewModels
{
    public class EsqueciMinhaSenhaViewModel : BaseViewModel<PopupPage>
    {
        private string login;

        public string Login
        {
            get => login;
            set
            {
                login = value;
                OnPropertyChanged(nameof(Login));
            }
        }

        public ICommand RecuperarSenha { get; set; }

        private void inicializador()
        {
            RecuperarSenha = new Command(OnRecuperarSenha);
        }

        public EsqueciMinhaSenhaViewModel()
        {
            inicializador( );
        }

        /// <summary>
        /// Sets pagina to the given popup so alerts appear on it. The parameterless constructor
        /// leaves pagina unset.
        /// </summary>
        public EsqueciMinhaSenhaViewModel(PopupPage pagina)
        {
            inicializador();
            this.pagina = pagina;
        }

        public async virtual void OnRecuperarSenha()
        {
            // Blank or whitespace-only input stops here, before the busy box is shown.
            if (string.IsNullOrWhiteSpace(Login))
            {
                await pagina.DisplayAlert("Erro", "O Campo CPF deve ser preenchido.", "Ok");
                return;
            }

            try
            {
                ExibirCaixaProcessamento();
                APIEsqueciMinhaSenha api  = new APIEsqueciMinhaSenha();
                // The regex keeps only digits and commas, so '123.456-78' is sent as '12345678'.
                EsqueciMinhaSenha resposta = await api.EsqueciSenha(Regex.Replace(Login, "[^0-9,]",""), false,false);
                await pagina.DisplayAlert("", resposta.Message, "Ok");
                // The popup closes only after a reply and its message. An exception leaves it open
                // with the error alert.
                await PopupNavigation.Instance.PopAsync(true);
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "Ok");
            }
            finally
            {
                OcultarCaixaProcessamento();
            }
        }
    }
}
