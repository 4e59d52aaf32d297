/*
 * Builds the home page of the member app and lays out a grid of menu buttons from the app
 * configuration. Each button's click handler picks an action by the item's title or command. The
 * action may log out, switch plan, open a browser, or push a page that is either built in or
 * created by reflection from configured types. The page reads and writes shared state on
 * Planos.Associado.BaseApp, mainly the logged-in user and the settings. The view model created in
 * the constructor supplies the name, code, contacts, images and the processing indicator.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using IxvoZa.Associado.Apis;
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core;
using IxvoZa.Core.Configuracao;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagInicial : ContentPage
    {
        /// <summary>
        /// Created in the constructor and kept for the page's lifetime; the click handlers and
        /// OnAppearing both reach the view model through this property.
        /// </summary>
        public InicialViewModel inicialViewModel { get; set; }

        /// <summary>
        /// Runs each time the page becomes visible, so the notification count, name and code are
        /// refreshed after returning from other pages, not only on first load.
        /// </summary>
        protected override void OnAppearing()
        {
            inicialViewModel.ContadorNotifi();
            inicialViewModel.Nome = Planos.Associado.BaseApp.usuarioLogado.nome;
            // The code shown on the page is the logged-in user's dependent code, turned to text;
            // the plan switch handler writes the same two values directly.
            inicialViewModel.Codigo = Planos.Associado.BaseApp.usuarioLogado.codigoDependente.Value.ToString();
        }

        public PagInicial()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            // The view model gets a back reference to this page before any of its methods run, and
            // it becomes the binding context only after ConfiguraSociais has run.
            inicialViewModel = new InicialViewModel();
            inicialViewModel.pagina = this;
            inicialViewModel.ConfiguraSociais();
            BindingContext = inicialViewModel;

            // Contact lookup and image loading are started together, and the constructor goes on
            // building the menu without waiting for either to finish.
            Task.WhenAll(inicialViewModel.BuscaContatos(), inicialViewModel.CarregaImagens());
            int columnCount = 3;
            // Rounds up the division of item count by three columns: with 7 items, 7 / 3 = 2 and 7
            // % 3 = 1 > 0, so 3 rows; with 6 items, 2 rows; with no items, 0 rows.
            int rowCount = (Planos.Associado.BaseApp.configuracoes.aplicacao.menu.itens.Count / columnCount) + (Planos.Associado.BaseApp.configuracoes.aplicacao.menu.itens.Count %columnCount>0?1:0);
            // Three equal star-width columns share the grid width; rows use Auto height so each
            // row is as tall as its tallest button and label.
            for (int i = 1; i <= columnCount; i++)
            {                
                grdMenu.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                
            }
            for (int i = 1; i <= rowCount; i++)
            {                
                grdMenu.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            }
           
            int rowIndex = 0, columnIndex = 0;
            var itensMenu = Planos.Associado.BaseApp.configuracoes.aplicacao.menu.itens;
            // When ordering is enabled, the items are sorted by Ordem into a new list; otherwise
            // they keep the order of the configured list.
            if (Planos.Associado.BaseApp.configuracoes.aplicacao.menu.ordernar)
            {
                itensMenu = Planos.Associado.BaseApp.configuracoes.aplicacao.menu.itens.OrderBy(sel => sel.Ordem).ToList();
            }
            foreach (var item in itensMenu)
            {
                // Fills cells left to right and wraps after the third column, so the fourth item
                // lands at row 1, column 0.
                if (columnIndex == columnCount)
                {
                    rowIndex += 1;
                    columnIndex = 0;
                }
                StackLayout StackLayout = new StackLayout { Orientation = StackOrientation.Vertical };
                ImageButton imageButton = new ImageButton
                {
                    Source = item.Icone
                };
                // tamanhoIcones is a nullable point whose X is used as width and Y as height;
                // without it each icon requests 48 by 48.
                if(Planos.Associado.BaseApp.configuracoes.aplicacao.menu.tamanhoIcones != null)
                {
                    imageButton.HeightRequest = Planos.Associado.BaseApp.configuracoes.aplicacao.menu.tamanhoIcones.Value.Y;
                    imageButton.WidthRequest = Planos.Associado.BaseApp.configuracoes.aplicacao.menu.tamanhoIcones.Value.X;
                }
                else
                {
                    imageButton.HeightRequest = 48;
                    imageButton.WidthRequest = 48;
                }
                imageButton.HorizontalOptions = LayoutOptions.Center;
                imageButton.VerticalOptions = LayoutOptions.Center;
                imageButton.Aspect = Aspect.AspectFill;

                // The font size comes from converting the named size "Small" through
                // FontSizeConverter.
                Label Label = new Label
                {
                    Text = item.Titulo,
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("Small")
                };
                imageButton.BackgroundColor = Color.Transparent;
                // Each handler captures its own menu item, so the branch taken depends on that
                // item's Titulo and Comando. Titles are tested for "Sair" and "Chat", and commands
                // are tested for the rest. The first match wins, and anything unmatched falls
                // through to the reflection branch at the end.
                imageButton.Clicked += async (o, args) =>
                {
                    try
                    {
                        // The processing indicator is shown before any branch runs and is hidden
                        // in the finally block, so it is cleared even when a branch returns early
                        // or throws.
                        inicialViewModel.ExibirCaixaProcessamento();

                    if (item.Titulo.Equals("Sair"))
                    {
                        var confirmacao = await DisplayAlert("", "Deseja realmente sair do aplicativo?", "Sim", "Não");
                        if (confirmacao)
                        {
                            var apiAutenticacao = new APIAutenticacao();
                            await apiAutenticacao.desconectarUsuario();
                            // The login page type is read before the user is cleared, then the
                            // main page is replaced by a fresh navigation stack on that page,
                            // which drops the current stack.
                            var tipoLoginPage = Planos.Associado.BaseApp.configuracoes.paginaLogin;
                            Planos.Associado.BaseApp.usuarioLogado = null;
							//limpa a aceitacao de termos
							Planos.Associado.BaseApp.LgpdAceita = false;
                            Xamarin.Forms.Application.Current.MainPage = new NavigationPage((Xamarin.Forms.Page)Activator.CreateInstance(tipoLoginPage));

                            // Listeners to LogoutRealizado are notified only after the user and
                            // the terms acceptance have been cleared and the login page is in
                            // place.
                            Planos.Associado.BaseApp.LogoutRealizado?.Invoke(this, new EventArgs());
                        }
                    }
                    else if (item.Comando == "rede_atendimento")
                    {
                        // When nearby-care is enabled, the user picks where to search; otherwise
                        // the configured care network page, or the default one, opens with the
                        // fixed arguments true and false.
                        if (Planos.Associado.BaseApp.configuracoes.aplicacao.habilitarRedeAtendimentoProxima)
                        {
								//faz a pergunta de desejo e depois abre a tela de rede de atendimento
								if (Planos.Associado.BaseApp.configuracoes.desejoClinicas == null)
								{
									// When no clinic preference is configured, the choice is made
									// in a popup, and DesejoClinicasPage_ModalHandler pushes the care network page with the
									// answer.
									var desejoClinicasPage = new DesejoClinicasPage();
									desejoClinicasPage.ModalHandler += DesejoClinicasPage_ModalHandler;
									await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(desejoClinicasPage, true);
								}
								else
								{
									// The three choices map to the two flags passed to
									// PagRedeAtendimento: nearby gives (false, false), city gives
									// (false, true), and other places gives (true, false).
									var desejo = await DisplayActionSheet("Desejo clínica:", "Cancelar", null, new string[] { "Próximas a mim", "Minha cidade/município", "Outros locais" });
									var outros = false;
									var minhacidade = false;
									// Any answer that matches no case keeps both flags false,
									// which is the same as choosing nearby.
									switch (desejo)
									{
										case "Próximas a mim":
											outros = false;
											break;
										case "Minha cidade/município":
											minhacidade = true;
											break;
										case "Outros locais":
											outros = true;
											break;
										// Returning here still runs the finally block, so the
										// processing indicator is hidden even though no page is
										// pushed.
										case "Cancelar":
											return;
									}
									await Navigation.PushAsync(new PagRedeAtendimento(outros, minhacidade));

								}
                        }
                        else
                        {
                            // The configured page type is created through a constructor that takes
                            // two arguments, given true and false.
                            if (Planos.Associado.BaseApp.configuracoes.pagRedeDeAtendimento != null)
                                await Navigation.PushAsync((Page)Activator.CreateInstance(Planos.Associado.BaseApp.configuracoes.pagRedeDeAtendimento, true, false));
                            else
                                await Navigation.PushAsync(new PagRedeAtendimento(true, false));
                        }
                    }
                    else if (item.Titulo.Equals("Chat"))
                    {
                        // The chat link opens outside the app only when the configured URL is not
                        // empty; otherwise the user gets an unavailability alert.
                        if (!string.IsNullOrEmpty(Planos.Associado.BaseApp.configuracoes.ConfigApp.URLChat))
                            await Xamarin.Essentials.Browser.OpenAsync(Planos.Associado.BaseApp.configuracoes.ConfigApp.URLChat, Xamarin.Essentials.BrowserLaunchMode.SystemPreferred);
                        else
                            await DisplayAlert("", "Chat não disponível no momento", "Ok");
                    }
                    else if (item.Comando == "troca_plano")
                    {
                        var usuario = Planos.Associado.BaseApp.usuarioLogado;

                        // Each plan is listed as "[associadoId] planoNome", sorted by name, and
                        // the chosen text is matched back to the plan with the same label.
                        var planoSelecionado = await DisplayActionSheet("Selecione o plano:", "Cancelar", null, Planos.Associado.BaseApp.usuarioLogado.listaPlanos.OrderBy(sel => sel.planoNome).Select(sel => $"[{sel.associadoId.ToString()}] {sel.planoNome}").ToArray());
                        // Cancel or any text that matches no label leaves planoEncontrado null, so
                        // nothing changes; with duplicate labels the first plan in the list is
                        // picked.
                        var planoEncontrado = Planos.Associado.BaseApp.usuarioLogado.listaPlanos.FirstOrDefault(obj => ($"[{obj.associadoId.ToString()}] {obj.planoNome}") == planoSelecionado);
                        if (planoEncontrado != null)
                        {
                            // Picking the plan the user is already on skips the server call and
                            // the success alert.
                            if (usuario.codigoUsuario != planoEncontrado.associadoId)
                            {

                                // codigoUsuario is set only after the server call succeeds, so a
                                // failed call leaves the user on the old plan.
                                var apiAutenticacao = new APIAutenticacao();
                                var dependente = await apiAutenticacao.alterarUsuario(Planos.Associado.BaseApp.usuarioLogado.tokenSessao, planoEncontrado.associadoId);
                                usuario.codigoUsuario = planoEncontrado.associadoId;
                                // The server may return no dependent; then the dependent code is
                                // reset to 0 and the name stays as it was.
                                if(dependente != null)
                                {
                                    usuario.codigoDependente = dependente.id;
                                    usuario.nome = dependente.nome;
                                }
								else
                                {
                                    usuario.codigoDependente = 0;
                                }
                                Planos.Associado.BaseApp.usuarioLogado = usuario;
                                inicialViewModel.Nome = Planos.Associado.BaseApp.usuarioLogado.nome;
                                // The page's name and code are updated at once, so the change
                                // shows without waiting for OnAppearing.
                                inicialViewModel.Codigo = Planos.Associado.BaseApp.usuarioLogado.codigoDependente.Value.ToString();

                                await DisplayAlert("Troca de Plano", "Plano alterado com sucesso!", "OK");
                            }
                        }
                    }
                    else if (item.Comando == "cartao_virtual")
                    {
                        /*
                        Verifica se é titular
                        se for, a pagina de dependentes
                        se não, abre a tela de cartão de carteira passando o id do dependente logado como parametro
                        */
                        //tela de CARTÃO VIRTUAL
                        if (Planos.Associado.BaseApp.usuarioLogado.codigoGrauParentesco.Value == 1)
                        {
                            // A relationship code of 1 opens the dependents list for the virtual
                            // card action; a configured page type replaces the default
                            // PagDependentes. The action is converted to the type of that page's
                            // first constructor's first parameter.
                            if (Planos.Associado.BaseApp.configuracoes.paginaDependentes != null)
                            {
                                // Uses the first public constructor returned by reflection, whose
                                // first parameter must accept the converted action value.
                                var contructor = Planos.Associado.BaseApp.configuracoes.paginaDependentes.GetConstructors().FirstOrDefault();
                                var parametros = new object[] {
                                        Convert.ChangeType(AcoesDependente.CARTAO_VIRTUAL, contructor.GetParameters()[0].ParameterType)
                                    };
                                await Navigation.PushAsync((Page)contructor.Invoke(parametros));
                            }
                            else
                                await Navigation.PushAsync(new PagDependentes(AcoesDependente.CARTAO_VIRTUAL));
                        }
                        else
                        {
                            if (Planos.Associado.BaseApp.configuracoes.paginaCarteira != null)
                            {
                                // The configured card page's first constructor must take exactly
                                // one parameter, the dependent code.
                                var contructor = Planos.Associado.BaseApp.configuracoes.paginaCarteira.GetConstructors().FirstOrDefault();
                                var parametros = new object[] {
                                        Convert.ChangeType(Planos.Associado.BaseApp.usuarioLogado.codigoDependente.Value, contructor.GetParameters()[0].ParameterType)
                                    };
                                await Navigation.PushAsync((Page)contructor.Invoke(parametros));
                            }
                            else
                            {
                                // Without a configured card page, the menu item's own type is
                                // built in the same way, passing the dependent code as its first
                                // argument.
                                var contructor = item.Tipo.GetConstructors().FirstOrDefault();
                                var parametros = new object[] {
                                        Convert.ChangeType(Planos.Associado.BaseApp.usuarioLogado.codigoDependente.Value, contructor.GetParameters()[0].ParameterType)
                                    };
                                await Navigation.PushAsync((Page)contructor.Invoke(parametros));
                            }
                        }
                    }
                    else if (item.Comando == "IncluirDependente")
                    {
                        // The inclusion link is opened in the system's preferred browser.
                        await Xamarin.Essentials.Browser.OpenAsync(Planos.Associado.BaseApp.configuracoes.linkDeInclusao, Xamarin.Essentials.BrowserLaunchMode.SystemPreferred);
                    }
                    else if (item.Comando == "token_atendimento")
                    {
                        //tela de TOKEN ATENDIMENTO
                        if (Planos.Associado.BaseApp.usuarioLogado.codigoGrauParentesco.Value == 1)
                        {
                            // Relationship code 1 picks a dependent first; any other user goes
                            // straight to the token page for their own dependent code.
                            await Navigation.PushAsync(new PagDependentes(AcoesDependente.TOKEN_ATENDIMENTO));
                        }
                        else
                        {
                            await Navigation.PushAsync(new PagTokenAtendimento(Planos.Associado.BaseApp.usuarioLogado.codigoDependente.Value));
                        }
                    }
                    else if (item.Comando == "cobertura")
                    {
                        //tela de COBERTURA DO PLANO
                        await Navigation.PushAsync(new PagDependentes(AcoesDependente.COBERTURA));
                    }
                    else if (item.Comando == "ficha_clinica" && Planos.Associado.BaseApp.configuracoes.PermiteTitularVisualizarFichaClinicaDependentes)
                    {
                        //tela de FICHA CLINICA
                        if (Planos.Associado.BaseApp.usuarioLogado.codigoGrauParentesco.Value == 1)
                        {
                            // Only reached when the settings allow this view; with the flag off, a
                            // ficha_clinica item falls through to the generic reflection branch
                            // and opens its own Tipo.
                            await Navigation.PushAsync(new PagDependentes(AcoesDependente.FICHA_CLINICA));
                        }
                        else
                        {
                            await Navigation.PushAsync(new PagFichaClinica());
                        }
                    }
                    else if (item.Comando == "financeiro")
                    {
                        //tela de FINANCEIRO
                        if (Planos.Associado.BaseApp.usuarioLogado.codigoGrauParentesco == 1 && Planos.Associado.BaseApp.configuracoes.ConfigApp.ExibeCartao)
                        {
                            // This comparison is on the nullable value, so a missing relationship
                            // code counts as not 1 and takes the else branch, as does a disabled
                            // card display.
                            await Navigation.PushAsync(new PagFaturasSelecionaMenu(true));
                        }
                        else
                        {
                            // When pagFaturas is set, that page is created with its
                            // parameterless constructor.
                            await Navigation.PushAsync(Planos.Associado.BaseApp.configuracoes.pagFaturas != null ? (Page)Activator.CreateInstance(Planos.Associado.BaseApp.configuracoes.pagFaturas) : new PagFaturas());
                        }
                    }
                    else
                    {
						// Items with no parameters need a public parameterless constructor on
						// Tipo.
						if (item.Parametros == null)
						{
							await Navigation.PushAsync((Page)Activator.CreateInstance(item.Tipo));
						}
						else
						{
							var constructors = item.Tipo.GetConstructors();
							// Picks the first constructor whose parameter count equals the number
							// of configured parameters; the parameter types are not compared.
							var contructor = constructors.FirstOrDefault(obj => obj.GetParameters().Length == item.Parametros.Length);
							var parametros = new object[item.Parametros.Length];
							var param = contructor.GetParameters();
							for (int i = 0; i < param.Length; i++)
							{
								// Enum parameters are parsed from the text of the configured
								// value. Other types go through Convert.ChangeType, so a
								// configured "5" for an int parameter becomes 5.
								if (param[i].ParameterType.IsEnum)
								{
									parametros[i] = Enum.Parse(param[i].ParameterType, item.Parametros[i].ToString());
								}
								else
								{
									parametros[i] = Convert.ChangeType(item.Parametros[i], param[i].ParameterType);
								}
							}
							await Navigation.PushAsync((Page)contructor.Invoke(parametros));
						}
                    }
                    }
                    catch (Exception ex)
                    {
                        // Any exception from the chosen branch, including reflection and server
                        // failures, is shown to the user as an alert with its message instead of
                        // escaping the async handler.
                        await DisplayAlert("Erro", ex.Message, "OK");
                    }
                    finally
                    {
                        inicialViewModel.OcultarCaixaProcessamento();
                    }
                };
                StackLayout.Children.Add(imageButton);
                StackLayout.Children.Add(Label);
                // Each cell holds a vertical stack with the icon above its title, placed at the
                // current column and row.
                grdMenu.Children.Add(StackLayout, columnIndex, rowIndex);
                columnIndex++;
            }
        }

        /// <summary>
        /// Raised by the clinic preference popup with the answer passed as the sender, unboxed here
        /// as the "other places" flag; the city flag is always false, and the push is animated.
        /// </summary>
        async void DesejoClinicasPage_ModalHandler(object o, EventArgs args)
        {
            var outrosLocais = (bool)o;
            await Navigation.PushAsync(new PagRedeAtendimento(outrosLocais, false),true);
        }

        /// <summary>
        /// Opens the notifications page.
        /// </summary>
        async void ImageButton_Clicked(object sender, EventArgs e)
        {
            
            await Navigation.PushAsync(new PagNotificacao());
        }

        /// <summary>
        /// Opens the contact page.
        /// </summary>
        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {

            await Navigation.PushAsync(new PagContato());
        }

        async void TapGestureImage_Tapped(object sender, EventArgs e)
        {
            // The site opens only when it is configured; new Uri throws on a malformed address,
            // and this handler has no catch.
            if (!string.IsNullOrEmpty(Planos.Associado.BaseApp.configuracoes.aplicacao.site))
            {
                await Xamarin.Essentials.Browser.OpenAsync(new Uri(Planos.Associado.BaseApp.configuracoes.aplicacao.site), Xamarin.Essentials.BrowserLaunchMode.SystemPreferred);
            }
        }

        /// <summary>
        /// The four social handlers differ only in which configured link they open. A null or
        /// malformed link makes new Uri throw, and the catch reports it through the application's
        /// main page rather than this page.
        /// </summary>
        async void Facebook_TappedAsync(object sender, EventArgs e)
        {
            try
            {
                await Xamarin.Essentials.Browser.OpenAsync(new Uri(Planos.Associado.BaseApp.configuracoes.ConfigApp.facebook), Xamarin.Essentials.BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception exc)
            {

                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro : ", exc.Message, "Ok");
            }
        }

        async void Linkedin_TappedAsync(object sender, EventArgs e)
        {
            try
            {
                await Xamarin.Essentials.Browser.OpenAsync(new Uri(Planos.Associado.BaseApp.configuracoes.ConfigApp.linkedin), Xamarin.Essentials.BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception exc)
            {

                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro : ", exc.Message, "Ok");
            }
        }

        async void Instagram_TappedAsync(object sender, EventArgs e)
        {
            try
            {
                await Xamarin.Essentials.Browser.OpenAsync(new Uri(Planos.Associado.BaseApp.configuracoes.ConfigApp.instagram), Xamarin.Essentials.BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception exc)
            {

                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro : ", exc.Message, "Ok");
            }
        }

        async void Twitter_TappedAsync(object sender, EventArgs e)
        {
            try
            {
              await Xamarin.Essentials.Browser.OpenAsync(new Uri(Planos.Associado.BaseApp.configuracoes.ConfigApp.twitter), Xamarin.Essentials.BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception exc)
            {

                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro : ", exc.Message, "Ok");
            }
        }

        /// <summary>
        /// Acts on the banner currently selected in the view model and does nothing when no banner
        /// is selected or its url is empty.
        /// </summary>
        async void Banner_Tapped(object sender, EventArgs e)
        {
            if (inicialViewModel.SelectedItem != null)
                if (!string.IsNullOrEmpty(inicialViewModel.SelectedItem.url))
                {
                    try
                    {
                      await Xamarin.Essentials.Browser.OpenAsync(inicialViewModel.SelectedItem.url.StartsWith("http")?new Uri(inicialViewModel.SelectedItem.url):new Uri("http://"+inicialViewModel.SelectedItem.url), Xamarin.Essentials.BrowserLaunchMode.SystemPreferred);
                    }
                    catch (Exception exc)
                    {

                        await DisplayAlert("Erro : ", exc.Message, "Ok");
                    }
                }                
        }
    }
}
