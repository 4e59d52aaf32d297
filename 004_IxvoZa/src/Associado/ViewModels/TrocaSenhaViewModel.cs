/*
 * Backs the change-password screen. TrocaSenhaApp checks the three password fields, sends CPF,
 * current and new password to the API, then either rebuilds the app at the configured login page
 * with the new credentials or pops back. Each of the three eye buttons flips one IsPassword flag
 * and swaps its icon. The properties that use SetProperty notify the view only when their value
 * actually changes. The first constructor shows the current-password field. The second takes the
 * current password as an argument and hides that field.
 */
using Newtonsoft.Json;
using IxvoZa.Associado.Apis;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.ViewModels
{
    public class TrocaSenhaViewModel : PageViewModel
    {
        private bool exibirSenhaAtual;
        public bool ExibirSenhaAtual { get => exibirSenhaAtual; set { exibirSenhaAtual = value; OnPropertyChanged("ExibirSenhaAtual"); } }


        private string observacao;
        public string Observacao { get => observacao; set { observacao = value; OnPropertyChanged("Observacao"); } }
        public string Cpf { get; set; }
        public string SenhaAtual { get; set; }
        public string SenhaNova { get; set; }
        public string SenhaNovaConfirmacao { get; set; }
        /// <summary>
        /// When true, one specific API error message is replaced by guidance about an already
        /// registered password.
        /// </summary>
        public bool esqueceuSenha { get; set; }
        /// <summary>
        /// When true, a successful change restarts navigation at the login page instead of popping
        /// this page.
        /// </summary>
        public bool ReLogar { get; set; }
        public System.Windows.Input.ICommand TrocaSenha { get; set; }
        public System.Windows.Input.ICommand MostraSenhaAtual { get; set; }
        public System.Windows.Input.ICommand MostraNovaSenha { get; set; }
        public System.Windows.Input.ICommand MostraConfirmarSenha { get; set; }

        private bool isPasswordSenhaAtual;
        /// <summary>
        /// New and confirmation fields start masked. The current-password field is masked by its
        /// constructor through the property.
        /// </summary>
        private bool isPasswordNovaSenha = true;
        private bool isPasswordConfirmarSenha = true;
        private ImageSource sourceNovaSenha;
        private ImageSource sourceSenhaAtual;
        private ImageSource sourceConfirmarSenha;

        /// <summary>
        /// Used when the user types the current password: that field is visible, masked, and has
        /// its own toggle command.
        /// </summary>
        public TrocaSenhaViewModel(string cpf = "")
        {
            TrocaSenha = new Command(TrocaSenhaApp);
            MostraSenhaAtual = new Command(MostraSenhaAtualApp);
            MostraNovaSenha = new Command(MostraNovaSenhaApp);
            MostraConfirmarSenha = new Command(MostraConfirmarSenhaApp);
            Cpf = cpf;
            ExibirSenhaAtual = true;
            Observacao = BaseApp.configuracoes.aplicacao.observacaoTrocaSenha;
            IsPasswordSenhaAtual = true;

            // Strings convert implicitly to file-based ImageSource values, so these are icon
            // resource names.
            SourceNovaSenha = "baseline_visibility_off_black_24";
            SourceSenhaAtual = "baseline_visibility_off_black_24";
            SourceConfirmarSenha = "baseline_visibility_off_black_24";
        }

        /// <summary>
        /// Used when the current password is already known: it is stored directly and
        /// ExibirSenhaAtual hides its field.
        /// </summary>
        public TrocaSenhaViewModel(string cpf = "", string senha = "")
        {
            TrocaSenha = new Command(TrocaSenhaApp);
            MostraNovaSenha = new Command(MostraNovaSenhaApp);
            MostraConfirmarSenha = new Command(MostraConfirmarSenhaApp);
            Cpf = cpf;
            SenhaAtual = senha;
            ExibirSenhaAtual = false;
            Observacao = BaseApp.configuracoes.aplicacao.observacaoTrocaSenha;

            SourceNovaSenha = "baseline_visibility_off_black_24";
            SourceConfirmarSenha = "baseline_visibility_off_black_24";
        }

        /// <summary>
        /// Stores the value and raises PropertyChanged with the caller's property name only when
        /// the default equality comparer sees a difference. It returns whether a change happened.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (System.Collections.Generic.EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Validation failures are thrown as exceptions so that one catch shows each message as an
        /// alert. The processing overlay is always hidden in finally.
        /// </summary>
        private async void TrocaSenhaApp()
        {
            try
            {
                ExibirCaixaProcessamento();

                // Checks run in order: current, new, confirmation, then an exact case-sensitive
                // match. Only the first failure is reported.
                if (string.IsNullOrEmpty(SenhaAtual))
                    throw new Exception("A senha atual deve ser preenchida");
                if (string.IsNullOrEmpty(SenhaNova))
                    throw new Exception("A senha nova deve ser preenchida");
                if (string.IsNullOrEmpty(SenhaNovaConfirmacao))
                    throw new Exception("A senha de confirmação deve ser preenchida");
                if (!SenhaNova.Equals(SenhaNovaConfirmacao))
                    throw new Exception("Confirmação de senha não confere");

                // Passing the confirmation as the new password is equivalent here, because the
                // match check above has already passed.
                var trocaSenha = new Core.Models.TrocaSenha
                {
                    Cpf = Cpf,
                    SenhaAtual = SenhaAtual,
                    SenhaNova = SenhaNovaConfirmacao
                };

                var api = new APITrocaSenha();
                if (await api.TrocaSenha(trocaSenha))
                {
                    await pagina.DisplayAlert("", "Senha alterada com sucesso", "Ok");
                    if (ReLogar)
                    {
                        // The configured login page type must have a constructor taking the CPF,
                        // the new password and a bool, or CreateInstance throws and the catch
                        // below alerts.
                        Application.Current.MainPage = new NavigationPage((Page)System.Activator.CreateInstance(BaseApp.configuracoes.paginaLogin, Cpf, SenhaNova, true));
                    }
                    else
                    {
                        await pagina.Navigation.PopAsync();
                    }
                }
                else
                    await Application.Current.MainPage.DisplayAlert("", "Erro ao alterar senha.", "Ok");

            }
            catch (Exception ex)
            {
                // The substitute text applies only in forgot-password mode and only on an exact
                // match of the server message text.
                if (esqueceuSenha && ex.Message == "Usuário não reconhecido.")
                {
                    await Application.Current.MainPage.DisplayAlert("", "O usuário já possui uma senha cadastrada. " +
                    "Solicite a exclusão da mesma ou atualize seu email para recuperá-la.", "Ok");
                    return;
                }
                await Application.Current.MainPage.DisplayAlert("", ex.Message, "Ok");
            }
            finally { OcultarCaixaProcessamento(); }
        }

        /// <summary>
        /// Each toggle inverts its mask flag. An unmasked field gets the visible-eye icon; masking
        /// it again restores the crossed-out icon.
        /// </summary>
        private void MostraSenhaAtualApp()
        {
            IsPasswordSenhaAtual = !IsPasswordSenhaAtual;
            if (!IsPasswordSenhaAtual)
            {
                SourceSenhaAtual = "baseline_visibility_black_24";
                return;
            }

            SourceSenhaAtual = "baseline_visibility_off_black_24";
        }

        private void MostraNovaSenhaApp()
        {

            IsPasswordNovaSenha = !IsPasswordNovaSenha; ;
            if (!IsPasswordNovaSenha)
            {
                SourceNovaSenha = "baseline_visibility_black_24";
                return;
            }

            SourceNovaSenha = "baseline_visibility_off_black_24";
        }

        private void MostraConfirmarSenhaApp()
        {

            IsPasswordConfirmarSenha = !IsPasswordConfirmarSenha; ;
            if (!IsPasswordConfirmarSenha)
            {
                SourceConfirmarSenha = "baseline_visibility_black_24";
                return;
            }
            SourceConfirmarSenha = "baseline_visibility_off_black_24";
        }

        /// <summary>
        /// The backing field starts false; the first constructor sets it to true. The second
        /// constructor leaves it false, but its field is hidden.
        /// </summary>
        public bool IsPasswordSenhaAtual
        {
            get
            {
                return isPasswordSenhaAtual;
            }
            set
            {
                SetProperty(ref isPasswordSenhaAtual, value);
            }
        }

        public bool IsPasswordNovaSenha
        {
            get
            {
                return isPasswordNovaSenha;
            }
            set
            {
                SetProperty(ref isPasswordNovaSenha, value);
            }
        }

        public bool IsPasswordConfirmarSenha
        {
            get
            {
                return isPasswordConfirmarSenha;
            }
            set
            {
                SetProperty(ref isPasswordConfirmarSenha, value);
            }
        }

        public ImageSource SourceNovaSenha
        {
            get
            {
                return sourceNovaSenha;
            }
            set
            {
                SetProperty(ref sourceNovaSenha, value);
            }
        }


        public ImageSource SourceSenhaAtual
        {
            get
            {
                return sourceSenhaAtual;
            }
            set
            {
                SetProperty(ref sourceSenhaAtual, value);
            }
        }

        public ImageSource SourceConfirmarSenha
        {
            get
            {
                return sourceConfirmarSenha;
            }
            set
            {
                SetProperty(ref sourceConfirmarSenha, value);
            }
        }
    }
}
