/*
 * Signs a member in and moves the app from the login screen to its main page. The Autenticar
 * command runs OnAutenticar, which checks Login and Senha, sends the encrypted password to the
 * server and, when the user gets a session token, may first ask which plan to enter. It then hands
 * the user to liberarUsuario, which publishes it in BaseApp.usuarioLogado and builds the main
 * page. After that it shows any required popups (contact update, app rating, LGPD terms), sends
 * the push token and raises BaseApp.LoginRealizado. A user with no session token goes to the
 * password change page instead. ExibirAjuda fetches and shows the first-access help text.
 */
using IxvoZa.Associado.Apis;
using IxvoZa.Associado.Pages;
using IxvoZa.Core;
using IxvoZa.Core.Models;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using IxvoZa.Planos.Associado;
using IxvoZa.Planos.Associado.Apis;
using IxvoZa.Planos.Associado.Pages;
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
 

namespace IxvoZa.Associado.ViewModels
{
    public class LoginViewModel : PageViewModel
    {
        /// <summary>
        /// Backing field for Checado; its setter raises change notification like the other bound
        /// properties.
        /// </summary>
        private bool checado;
        public bool Checado
        {
            get { return checado; }
            set { checado = value; OnPropertyChanged("Checado"); }
        }

        private string login;
        public string Login
        {
            get
            {
                return login;
            }
            set
            {
                login = value;
                OnPropertyChanged("Login");
            }
        }

        private string senha;
        public string Senha
        {
            get
            {
                return senha;
            }
            set
            {
                senha = value;
                OnPropertyChanged("Senha");
            }
        }

        /// <summary>
        /// Set in inicializador to run OnAutenticar.
        /// </summary>
        public ICommand Autenticar { get; protected set; }

        /// <summary>
        /// Backing field for ExibirAjudaSenha.
        /// </summary>
        private bool exibirAjudarSenha;

        public bool ExibirAjudaSenha
        {
            get { return exibirAjudarSenha; }
            set { exibirAjudarSenha = value; OnPropertyChanged("ExibirAjudaSenha"); }
        }

        /// <summary>
        /// A plain auto-property that raises no change notification, so a binding does not see
        /// later changes to it.
        /// </summary>
        public bool logarAutomatico { get; set; }

        /// <summary>
        /// Set in inicializador to run OnExibirAjuda.
        /// </summary>
        public ICommand ExibirAjuda { get; protected set; }

        /// <summary>
        /// Runs after a successful sign-in. The user is stored globally first because the pages
        /// created below and the contact check read BaseApp.usuarioLogado. Being async void,
        /// callers do not wait for it, so the server checks here catch and show their own errors.
        /// </summary>
        public virtual async void liberarUsuario(Usuario usuario)
        {
            BaseApp.usuarioLogado = usuario;

             

            APIConfiguracaoApp apiConfig = new APIConfiguracaoApp();

            // The layout is chosen in a fixed order: master-detail wins over tabbed, and tabbed
            // wins over a plain navigation stack. Each page comes from a configured type through
            // Activator.CreateInstance. Such a type needs a public parameterless constructor and
            // must match the cast. These steps run before the try below, so their exceptions are
            // not caught here.
            if ( BaseApp.configuracoes.usarMasterPage )
            {
                Xamarin.Forms.MasterDetailPage paginaPrincipal = (Xamarin.Forms.MasterDetailPage)Activator.CreateInstance(BaseApp.configuracoes.paginaMaster);

                // Only the detail is wrapped in a NavigationPage, so the start page can push
                // pages. IsPresented set to false opens the app with the menu closed.
                paginaPrincipal.Detail = new NavigationPage((Page)Activator.CreateInstance(BaseApp.configuracoes.paginaInicial));
                paginaPrincipal.IsPresented = false;

                Application.Current.MainPage = paginaPrincipal;
            }
            else if (BaseApp.configuracoes.usarTabbedPage)
            {
                // The tabbed root is used as it is, with no NavigationPage around it.
                Page paginaInicial = (Page)Activator.CreateInstance(BaseApp.configuracoes.paginaPrincipal);

                Application.Current.MainPage = paginaInicial;
            }
            else
            {
                Page paginaInicial = (Page)Activator.CreateInstance(BaseApp.configuracoes.paginaPrincipal);

                Application.Current.MainPage = new NavigationPage(paginaInicial);
            }

            // The checks below call the server; a failure there is shown on the new main page
            // instead of escaping this async void method.
            try
            {
                if( BaseApp.configuracoes.ConfigApp.ExigeAtualizacaoContatosAppAssociado == true )
                {
                    bool liberarAtualizacao = true;

                    // When contact updates are limited to the account holder, only users whose
                    // codigoGrauParentesco is 1 go on. For example, a user with code 2 is skipped.
                    if(BaseApp.configuracoes.AtualizacaoContatosApenasTitular && usuario.codigoGrauParentesco != 1 )
                        liberarAtualizacao = false;

                    if( liberarAtualizacao )
                    { 
                        // On first app access the popup is shown without asking the server.
                        // Otherwise the server is asked, but only when a positive interval in days
                        // is configured.
                        if( usuario.primeiroAcessoApp == true )
                        {
                            PopupPage paginaPopup;
                            // A custom popup type from the configuration takes precedence over the
                            // default PagAtualizarContato.
                            if( BaseApp.configuracoes.pagAtualizarContato != null )
                                paginaPopup = (PopupPage) Activator.CreateInstance(BaseApp.configuracoes.pagAtualizarContato);
                            else
                                paginaPopup = new PagAtualizarContato();

                            await PopupNavigation.Instance.PushAsync(paginaPopup, true);
                        }
                        else if (BaseApp.configuracoes.ConfigApp.DiasIntervaloAtualizacaoContatos.HasValue && BaseApp.configuracoes.ConfigApp.DiasIntervaloAtualizacaoContatos > 0)
                        {
                            APIAutenticacao api = new APIAutenticacao();

                            // If codigoDependente has no value, .Value throws, and the catch below
                            // shows that error as an alert.
                            if ( await api.exigeAtualizacaoContato( BaseApp.usuarioLogado.codigoDependente.Value ) )
                            {
                                PopupPage paginaPopup;
                                if (BaseApp.configuracoes.pagAtualizarContato != null)
                                    paginaPopup = (PopupPage)Activator.CreateInstance(BaseApp.configuracoes.pagAtualizarContato);
                                else
                                    paginaPopup = new PagAtualizarContato();

                                await PopupNavigation.Instance.PushAsync(paginaPopup, true);
                            }

                        }

                    }
                }

                if (BaseApp.configuracoes.ConfigApp.ExibeAvaliacaoApp == true)
                {
                    // A missing month count is sent as -1. A set value such as 6 is sent as 6.
                    int qtdMeses = BaseApp.configuracoes.ConfigApp.QtdMesesEnvioAvaliacaoApp == null ? -1 : Convert.ToInt32(BaseApp.configuracoes.ConfigApp.QtdMesesEnvioAvaliacaoApp);
                    APIAvaliacao api = new APIAvaliacao();

                    AvaliacaoApp app = await api.exigeEnvioAvaliacaoApp(qtdMeses);
                    if( app.liberarEnvio == true )
                    {
                        // A previous submission date tells the rating page that the member has
                        // rated before.
                        bool jaFezEnvio = (app.dataUltimoEnvio != null);

                        PagAvaliacaoApp page = new PagAvaliacaoApp(jaFezEnvio);

                        await PopupNavigation.Instance.PushAsync(page, true);

                    }
                }

                // Terms of a newer LGPD version must be accepted; their popup goes on top of the others.
                APILgpd apiLgpd = new APILgpd();
                if (await apiLgpd.exigeAtualizarTermoLgpd())
                    await PopupNavigation.Instance.PushAsync(new PagLgpd((await apiLgpd.recuperarDados()).url), true);
            }
            catch (Exception e)
            {
                // MainPage is already the new page set above, so the error appears there and not
                // on the login page.
                await Application.Current.MainPage.DisplayAlert("Erro", e.Message, "OK");
            }

            // Runs after every popup push has been awaited, and also after a caught failure,
            // because the catch does not return.
            MessagingCenter.Send<object, string>(this, "token", BaseApp.configuracoes.pushToken);

            // Raised last, with this view model as the sender. The null-conditional call does
            // nothing when there are no subscribers.
            BaseApp.LoginRealizado?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called from both constructors. Because it is virtual, an override runs before the
        /// derived class's own constructor body.
        /// </summary>
        protected virtual void inicializador()
        {
            Autenticar = new Command(OnAutenticar);

            ExibirAjuda = new Command(OnExibirAjuda);
        }

        public LoginViewModel() : base()
        {
            inicializador();
        }

        public LoginViewModel(ContentPage pagina) : base(pagina)
        {
            inicializador();
        }

        /// <summary>
        /// Runs the sign-in. Every failure, including the empty-field checks, is thrown into the
        /// single catch, which shows its message as an alert on pagina.
        /// </summary>
        public virtual async void OnAutenticar()
        {
            try
            {
                // The finally block hides this again on every exit, including the early return
                // when no plan is chosen.
                ExibirCaixaProcessamento();

                if ( string.IsNullOrEmpty(Login) )
                {
                    throw new Exception("Login inválido.");
                }

                if (string.IsNullOrEmpty(Senha))
                {
                    throw new Exception("Senha inválida.");
                }

                APIAutenticacao api = new APIAutenticacao();

                // Each "+" in the encrypted password is replaced by its percent-encoded form %2B.
                // The companies allowed to log in and the app configuration id are sent along with
                // it.
                Usuario usuario = await api.autenticarUsuario(Login, Criptografia.EncriptarInterno(Senha).Replace("+", "%2B"), BaseApp.configuracoes.ConfigApp.EmpresasQuePermitemLoginAppAssociado, BaseApp.configuracoes.IdAppConfiguracao);

                // A null user, or one without codigoUsuario, is rejected as "Usuário inválido.". A
                // user with a code but no session token is sent to change the password.
                if (usuario != null)
                {
                    if (usuario.codigoUsuario.HasValue)
                    {
                        if (!string.IsNullOrEmpty(usuario.tokenSessao))
                        {
                            // The typed login is stored as cpf. NotificacaoViewModel filters
                            // notifications by this value.
                            usuario.cpf = Login;

                            // With more than one plan, the member picks from labels of the form
                            // "[associadoId] planoNome", sorted by name. For example, plan 42
                            // named "Basic" appears as "[42] Basic".
                            if ( usuario.listaPlanos.Count > 1 )
                            {
                                string planoSelecionado = await pagina.DisplayActionSheet("Selecione o plano:", "Cancelar", null, usuario.listaPlanos.OrderBy(sel => sel.planoNome).Select(sel => "[" + sel.associadoId.ToString() + "] " + sel.planoNome).ToArray());

                                // The choice is matched back by rebuilding the same label.
                                // Cancelling or dismissing gives a value that matches no plan, so
                                // sign-in stops and the login page stays.
                                var plano = usuario.listaPlanos.FirstOrDefault(obj => "[" + obj.associadoId.ToString() + "] " + obj.planoNome == planoSelecionado);
                                if (plano == null)
                                {
                                    return;
                                }

                                // Only a plan whose associadoId differs from the current
                                // codigoUsuario needs the server switch through alterarUsuario
                                // with the session token.
                                if (usuario.codigoUsuario.Value != plano.associadoId)
                                {
                                    usuario.codigoUsuario = plano.associadoId;

                                     
                                    var associado = await api.alterarUsuario(usuario.tokenSessao, plano.associadoId);
                                    // On success the dependent code, name and plan come from the
                                    // switched associate. A null reply sets both ids to 0.
                                    if (associado != null)
                                    {
                                        usuario.codigoDependente = associado.id;
                                        usuario.nome = associado.nome;
                                        usuario.idPlano = associado.idPlano;
                                    }
                                    else
                                    {
                                        usuario.codigoDependente = 0;
                                        usuario.nome = usuario.nome;
                                        usuario.idPlano = 0;
                                    }

                                    // liberarUsuario is async void and is not awaited, so the
                                    // finally block hides the processing box while its popups and
                                    // server checks are still running.
                                    this.liberarUsuario(usuario);
                                }
                                else
                                {
                                    this.liberarUsuario(usuario);
                                }
                            }
                            else
                            {
                                this.liberarUsuario(usuario);
                            }
                        }
                        else
                        {
                            // A user with a code but no session token replaces the whole main page
                            // with the password change page, built for the typed login.
                            Application.Current.MainPage = new NavigationPage(new PagTrocarSenha(Login, true));
                        }
                    }
                    else
                    {
                        throw new Exception("Usuário inválido.");
                    }
                }
                else
                {
                    throw new Exception("Usuário inválido.");
                }
            }
            catch(Exception e)
            {
                await pagina.DisplayAlert("Erro", e.Message, "OK");
            }
            finally
            {
                OcultarCaixaProcessamento();
            }

        }

        /// <summary>
        /// Fetches the first-access help text from the server and shows it under "Ajuda". Errors
        /// are shown as alerts and the processing box is hidden in finally.
        /// </summary>
        public virtual async void OnExibirAjuda()
        {
            try
            {
                ExibirCaixaProcessamento();

                APIAutenticacao api = new APIAutenticacao();

                string mensagemPrimeiroAcesso = await api.mensagemPrimeiroAcesso();

                await pagina.DisplayAlert("Ajuda", mensagemPrimeiroAcesso, "OK");
            }
            catch (Exception e)
            {
                await pagina.DisplayAlert("Erro", e.Message, "OK");
            }
            finally
            {
                OcultarCaixaProcessamento();
            }
        }
    }
}
