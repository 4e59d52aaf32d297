/*
 * Adjusts the side menu to the logged-in user, then turns each menu tap into an action, mostly a
 * page pushed onto the Detail navigation stack. The constructor edits the shared menu item list in
 * BaseApp.configuracoes by adding or removing a plan-switch entry and two kinds of
 * dependant-inclusion entries. It then builds the XAML and hooks the menu list's selection event.
 * The handler dispatches on the tapped item's title or command, often building the target page by
 * reflection from a configured type. Most paths end in a shared reset that clears the selection
 * and closes the menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Rg.Plugins.Popup.Services;
using IxvoZa.Associado.Apis;
using IxvoZa.Associado.Pages;
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Configuracao;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MenuItem = IxvoZa.Core.Configuracao.MenuItem;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagMaster : MasterDetailPage
    {
        public PagMaster()
        {
            // The plan-switch entry is offered only when the user has more than one plan. With one
            // plan or none, every existing "troca_plano" entry is removed.
            if (BaseApp.usuarioLogado.listaPlanos.Count > 1)
            {
                // The menu list lives in the shared configuration and outlives this page, so a
                // later PagMaster would insert a second copy without this check.
                if (BaseApp.configuracoes.aplicacao.menu.itens.FirstOrDefault(obj => obj.Comando == "troca_plano") == null)
                {
                    var configuracoes = BaseApp.configuracoes;
                    // The entry is inserted at the configured index, and its Ordem is set to that
                    // same index. Its list position and its order value therefore agree.
                    configuracoes.aplicacao.menu.itens.Insert(
                        BaseApp.configuracoes.aplicacao.indiceMenuTrocaPlano,
                        new MenuItem()
                        {
                            Icone = "trocaplano",
                            Titulo = BaseApp.configuracoes.TrocaPlano,
                            Comando = "troca_plano",
                            Ordem = BaseApp.configuracoes.aplicacao.indiceMenuTrocaPlano
                        });

                    // The list was changed in place on the object just read; this writes that
                    // object back through the BaseApp.configuracoes setter.
                    BaseApp.configuracoes = configuracoes;
                }
            }
            else
            {
                var configuracoes = BaseApp.configuracoes;
                // ToList copies the matches first, so Remove runs against the live list without
                // changing the sequence being enumerated, which List would reject with an
                // exception.
                configuracoes.aplicacao.menu.itens.Where(obj => obj.Comando == "troca_plano").ToList().ForEach(item => configuracoes.aplicacao.menu.itens.Remove(item));
                BaseApp.configuracoes = configuracoes;
            }

            // When this flag is off, nothing is added or removed here, so any "IncluirDependente"
            // entry already in the configuration stays.
            if (BaseApp.configuracoes.MostraInclusaoDependente)
            {
                // Only company type 3 gets the entry. For every other type, the same command is
                // stripped from the list.
                if (BaseApp.usuarioLogado.tipoEmpresa == 3)
                {
                    if (BaseApp.configuracoes.aplicacao.menu.itens.FirstOrDefault(obj => obj.Comando == "IncluirDependente") == null)
                    {
                        var configuracoes = BaseApp.configuracoes;

                        // Add appends at the end of the list whatever Ordem says, unlike the
                        // plan-switch entry, which is inserted at a position.
                        configuracoes.aplicacao.menu.itens.Add(
                            new MenuItem()
                            {
                                Icone = "dependente2",
                                Titulo = "Incluir dependentes",
                                Comando = "IncluirDependente",
                                Ordem = 4
                            });

                        BaseApp.configuracoes = configuracoes;
                    }
                }
                else
                {
                    var configuracoes = BaseApp.configuracoes;
                    configuracoes.aplicacao.menu.itens.Where(obj => obj.Comando == "IncluirDependente").ToList().ForEach(item => configuracoes.aplicacao.menu.itens.Remove(item));
                    BaseApp.configuracoes = configuracoes;
                }
            }

            // This is a second, independent flag with its own command. With both flags on and
            // company type 3, the menu carries two dependant-inclusion entries. This entry names
            // PagUsuarios as its page, which the generic branch of the handler constructs.
            if (BaseApp.configuracoes.ConfigApp.ExibeInclusaoDependente)
            {
                // This is the same type-3 rule as above with the branches swapped: other types
                // lose the entry, and type 3 gains it if it is absent.
                if (BaseApp.usuarioLogado.tipoEmpresa != 3)
                {
                    var configuracoes = BaseApp.configuracoes;
                    configuracoes.aplicacao.menu.itens.Where(obj => obj.Comando == "inclusao_de_dependente").ToList().ForEach(item => configuracoes.aplicacao.menu.itens.Remove(item));
                    BaseApp.configuracoes = configuracoes;
                }
                else
                {
                    if (BaseApp.configuracoes.aplicacao.menu.itens.FirstOrDefault(obj => obj.Comando == "inclusao_de_dependente") == null)
                    {
                        var configuracoes = BaseApp.configuracoes;
                        
                        configuracoes.aplicacao.menu.itens.Add(
                            new MenuItem()
                            {
                                Icone = "outline_group_add_black_18",
                                Titulo = "Incluir dependente",
                                Tipo = typeof(IxvoZa.Planos.Associado.Pages.PagUsuarios),
                                Comando = "inclusao_de_dependente",
                                Ordem = 13
                            });

                        BaseApp.configuracoes = configuracoes;
                    }
                }
            }

            // The menu edits run before this call, so the list is already in its final state when
            // the XAML, including menuPage, is built.
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");

            // Every tap in the menu list is routed to the handler below.
            menuPage.ltvItens.ItemSelected += LtvItens_ItemSelectedAsync;
            
            NavigationPage.SetHasNavigationBar(this, false);
        }

        /// <summary>
        /// Setting SelectedItem to null raises ItemSelected again with a null item. The type test
        /// below makes those events do nothing.
        /// </summary>
        private async void LtvItens_ItemSelectedAsync(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem is MenuItem item)
            {
                try
                {
                // Logout is recognised by its title, compared in lower case, and not by its
                // command. A null title is skipped here.
                if (!string.IsNullOrEmpty(item.Titulo) && item.Titulo.ToLower() == "sair")
                {
                    if (await DisplayAlert("", "Deseja realmente sair do aplicativo?", "Sim", "Não"))
                    {
                        // The server session is closed first. If that call throws, the catch shows
                        // the message and the local state below is left untouched.
                        APIAutenticacao apiAutenticacao = new APIAutenticacao();
                        await apiAutenticacao.desconectarUsuario();

                        // The login page type is read before the user is cleared. It is created
                        // through its parameterless constructor and becomes the new root of a
                        // fresh NavigationPage.
                        var paginaLogin = BaseApp.configuracoes.paginaLogin;
                        BaseApp.usuarioLogado = null;
                        BaseApp.ListaContatos = null;
                        BaseApp.LgpdAceita = false;
                        Application.Current.MainPage = new NavigationPage((Page)Activator.CreateInstance(paginaLogin));

                        menuPage.ltvItens.SelectedItem = null;
                        IsPresented = false;

                        // The null-conditional call lets logout complete when nothing has
                        // subscribed to the event.
                        BaseApp.LogoutRealizado?.Invoke(this, EventArgs.Empty);
                    }
                }
                else if (item.Comando == "rede_atendimento")
                {
                    // With the nearby-network feature on, a popup asks for the clinic preference
                    // when none is stored. Otherwise an action sheet asks for it.
                    if (BaseApp.configuracoes.aplicacao.habilitarRedeAtendimentoProxima)
                    {
                        if (BaseApp.configuracoes.desejoClinicas == null)
                        {
                            var popup = new DesejoClinicasPage();
                            // The popup reports its choice as the sender, cast to bool. That bool
                            // becomes the first constructor argument, with false as the second.
                            popup.ModalHandler += new EventHandler(async (o, args) =>
                            {
                                var desejo = (bool)o;
                                menuPage.ltvItens.SelectedItem = null;
                                IsPresented = false;

                                if (BaseApp.configuracoes.pagRedeDeAtendimento != null)
                                {
                                    // Activator picks the constructor of the configured type that
                                    // fits the two bool arguments.
                                    await Detail.Navigation.PushAsync((Page)Activator.CreateInstance(BaseApp.configuracoes.pagRedeDeAtendimento, desejo, false));
                                }
                                else
                                {
                                    await Detail.Navigation.PushAsync(new PagRedeAtendimento(desejo, false));
                                }
                            });

                            // The push returns before the user answers. The reset after the try
                            // block therefore runs now, and the navigation happens later in the
                            // callback.
                            await PopupNavigation.Instance.PushAsync(popup, true);
                        }
                        else
                        {
                            // The choice maps to (outrosLocais, minhaCidade): "Próximas a mim"
                            // gives (false,false), "Minha cidade/município" gives (false,true),
                            // and "Outros locais" gives (true,false). Any other result falls to
                            // default and also gives (false,false).
                            string acao = await DisplayActionSheet("Desejo clínica:", "Cancelar", null,
                                    new string[] {
                                        "Próximas a mim",
                                        "Minha cidade/município",
                                        "Outros locais"});

                            bool outrosLocais = false;
                            bool minhaCidade = false;

                            switch (acao)
                            {
                                case "Próximas a mim":
                                    outrosLocais = false;
                                    break;
                                case "Minha cidade/município":
                                    minhaCidade = true;
                                    break;
                                case "Outros locais":
                                    outrosLocais = true;
                                    break;
                                case "Cancelar":
                                    menuPage.ltvItens.SelectedItem = null;
                                    // Returning here skips the shared reset, so the selection is
                                    // cleared but the menu stays open.
                                    return;
                                default:
                                    break;
                            }
                            await Detail.Navigation.PushAsync(new PagRedeAtendimento(outrosLocais, minhaCidade));
                        }

                    }
                    else
                    {
                        // With the feature off, the network page always opens with (true, false),
                        // the same arguments as choosing "Outros locais".
                        if (BaseApp.configuracoes.pagRedeDeAtendimento != null)
                        {
                            await Detail.Navigation.PushAsync((Page)Activator.CreateInstance(BaseApp.configuracoes.pagRedeDeAtendimento, true, false));
                        }
                        else
                        {
                            await Detail.Navigation.PushAsync(new PagRedeAtendimento(true, false));
                        }
                    }
                }
                else if (item.Titulo.Equals("Chat"))
                {
                    // A malformed URL makes the Uri constructor throw, and the catch shows that
                    // message.
                    if (!String.IsNullOrEmpty(BaseApp.configuracoes.ConfigApp.URLChat))
                    {
                        await Browser.OpenAsync(new Uri(BaseApp.configuracoes.ConfigApp.URLChat), BrowserLaunchMode.SystemPreferred);
                    }
                    else
                    {
                        await DisplayAlert("", "Chat não disponível no momento", "Ok");
                    }
                }
                else if (item.Comando == "troca_plano")
                {
                    var usuarioAtual = BaseApp.usuarioLogado;

                    // Each plan is shown as "[id] name", sorted by plan name. For example,
                    // associadoId 1052 with plan Ouro appears as "[1052] Ouro".
                    string planoSelecionado = await DisplayActionSheet("Selecione o plano:", "Cancelar", null,
                             BaseApp.usuarioLogado.listaPlanos.OrderBy(sel => sel.planoNome).Select(sel => "[" + sel.associadoId.ToString() + "] " + sel.planoNome).ToArray());

                    // The same label is rebuilt for each plan to find the one chosen. "Cancelar"
                    // matches no label, so planoEscolhido is null and nothing happens.
                    var planoEscolhido = BaseApp.usuarioLogado.listaPlanos.FirstOrDefault(obj => "[" + obj.associadoId.ToString() + "] " + obj.planoNome == planoSelecionado);

                    if (planoEscolhido != null)
                    {
                        // Choosing the plan already in use makes no server call and shows no
                        // message.
                        if (usuarioAtual.codigoUsuario != planoEscolhido.associadoId)
                        {
                            APIAutenticacao apiAutenticacao = new APIAutenticacao();
                            // The server switch uses the current session token. It returns the
                            // matching dependant, or null when there is none.
                            var dependente = await apiAutenticacao.alterarUsuario(BaseApp.usuarioLogado.tokenSessao, planoEscolhido.associadoId);
                            // Set only once the server has switched, so a failed call keeps the old plan.
                            usuarioAtual.codigoUsuario = planoEscolhido.associadoId;

                            if (dependente != null)
                            {
                                usuarioAtual.codigoDependente = dependente.id;
                                usuarioAtual.nome = dependente.nome;
                            }
                            else
                            {
                                // With no dependant returned, the code falls back to 0, and the
                                // name keeps its previous value.
                                usuarioAtual.codigoDependente = 0;
                            }
                            BaseApp.usuarioLogado = usuarioAtual;
                            // The home page is updated only if it is on the Detail stack, so its
                            // name and code match the new plan.
                            var page = Detail.Navigation.NavigationStack.FirstOrDefault(obj => obj.GetType() == typeof(PagInicial));
                            if (page != null)
                            {
                                ((PagInicial)page).inicialViewModel.Nome = BaseApp.usuarioLogado.nome;
                                ((PagInicial)page).inicialViewModel.Codigo = BaseApp.usuarioLogado.codigoDependente.Value.ToString();
                            }
                            await DisplayAlert("Troca de Plano", "Plano alterado com sucesso!", "OK");
                        }
                    }
                }
                else if (item.Comando == "cartao_virtual")
                {
                    // Relationship code 1 opens the dependants list with the card action. Any
                    // other code opens the user's own card. A null code makes .Value throw, which
                    // the catch reports.
                    if (BaseApp.usuarioLogado.codigoGrauParentesco.Value == 1)
                    {
                        if (BaseApp.configuracoes.paginaDependentes != null)
                        {
                            var page = (Page)Activator.CreateInstance(BaseApp.configuracoes.paginaDependentes, AcoesDependente.CARTAO_VIRTUAL);
                            await this.Detail.Navigation.PushAsync(page);
                        }
                        else
                        {
                            await this.Detail.Navigation.PushAsync(BaseApp.configuracoes.paginaDependentes != null ? (Page)Activator.CreateInstance(BaseApp.configuracoes.paginaDependentes, AcoesDependente.CARTAO_VIRTUAL) : new PagDependentes(AcoesDependente.CARTAO_VIRTUAL));
                        }
                    }
                    else
                    {
                        if (BaseApp.configuracoes.paginaCarteira != null)
                        {
                            // Uses the first public constructor of the configured card page. The
                            // dependant code is converted to the type of its only parameter.
                            var construtor = BaseApp.configuracoes.paginaCarteira.GetConstructors().FirstOrDefault();
                            object[] argumentos = new object[1];
                            // The dependant code is converted to the parameter's type. For
                            // example, code 57 becomes "57" for a string parameter.
                            argumentos[0] = Convert.ChangeType(BaseApp.usuarioLogado.codigoDependente.Value, construtor.GetParameters()[0].ParameterType);

                            await this.Detail.Navigation.PushAsync((Page)construtor.Invoke(argumentos));
                        }
                        else
                        {
                            // Without a configured card page, the item's own Tipo is built the
                            // same way, from its first constructor with one parameter.
                            var construtor = item.Tipo.GetConstructors().FirstOrDefault();
                            object[] argumentos = new object[1];
                            argumentos[0] = Convert.ChangeType(BaseApp.usuarioLogado.codigoDependente.Value, construtor.GetParameters()[0].ParameterType);
                            await this.Detail.Navigation.PushAsync((Page)construtor.Invoke(argumentos));
                        }
                    }

                }
                else if (item.Comando == "token_atendimento")
                {
                    // Code 1 again selects the dependants list, here with the token action. Other
                    // users get their own token page for their dependant code.
                    if (BaseApp.usuarioLogado.codigoGrauParentesco.Value == 1)
                    {
                        await this.Detail.Navigation.PushAsync(BaseApp.configuracoes.paginaDependentes != null ? (Page)Activator.CreateInstance(BaseApp.configuracoes.paginaDependentes, AcoesDependente.TOKEN_ATENDIMENTO) : new PagDependentes(AcoesDependente.TOKEN_ATENDIMENTO));
                    }
                    else
                    {
                        await this.Detail.Navigation.PushAsync(new PagTokenAtendimento(BaseApp.usuarioLogado.codigoDependente.Value));
                    }
                }
                else if (item.Comando == "cobertura")
                {
                    // Coverage always opens the dependants list, whatever the relationship code.
                    await this.Detail.Navigation.PushAsync(BaseApp.configuracoes.paginaDependentes != null ? (Page)Activator.CreateInstance(BaseApp.configuracoes.paginaDependentes, AcoesDependente.COBERTURA) : new PagDependentes(AcoesDependente.COBERTURA));
                }
                else if (item.Comando == "ficha_clinica" && BaseApp.configuracoes.PermiteTitularVisualizarFichaClinicaDependentes)
                {
                    // When PermiteTitularVisualizarFichaClinicaDependentes is false,
                    // "ficha_clinica" does not match here. It falls to the generic branch, which
                    // builds the item's Tipo.
                    if (BaseApp.usuarioLogado.codigoGrauParentesco.Value == 1)
                    {
                        await this.Detail.Navigation.PushAsync(BaseApp.configuracoes.paginaDependentes != null ? (Page)Activator.CreateInstance(BaseApp.configuracoes.paginaDependentes, AcoesDependente.FICHA_CLINICA) : new PagDependentes(AcoesDependente.FICHA_CLINICA));                        
                    }
                    else
                    {
                        await this.Detail.Navigation.PushAsync(new PagFichaClinica());
                    }
                }
                else if (item.Comando == "financeiro")
                {
                    // The nullable comparison is false for a null code, so that case opens the
                    // plain invoices page.
                    if (BaseApp.usuarioLogado.codigoGrauParentesco == 1 && BaseApp.configuracoes.ConfigApp.ExibeCartao)
                    {
                        await this.Detail.Navigation.PushAsync(BaseApp.configuracoes.pagFaturasSelecionaMenu != null ? (Page)Activator.CreateInstance(BaseApp.configuracoes.pagFaturasSelecionaMenu, new object[] { true }) : new PagFaturasSelecionaMenu(true));
                    }
                    else
                    {
                        await this.Detail.Navigation.PushAsync(BaseApp.configuracoes.pagFaturas != null ? (Page)Activator.CreateInstance(BaseApp.configuracoes.pagFaturas) : new PagFaturas());
                    }
                }
                else
                {
                    // Items without parameters are built through the parameterless constructor of
                    // their Tipo.
                    if (item.Parametros == null)
                    {
                        await this.Detail.Navigation.PushAsync((Page)Activator.CreateInstance(item.Tipo));
                    }
                    else
                    {
                        // The first constructor whose parameter count equals the number of
                        // Parametros is used. If none matches, construtor is null and the
                        // resulting exception is shown by the catch.
                        var construtor = item.Tipo.GetConstructors().FirstOrDefault(obj => obj.GetParameters().Length == item.Parametros.Length);
                        object[] argumentos = new object[item.Parametros.Length];
                        var parametros = construtor.GetParameters();
                        for (int i = 0; i < construtor.GetParameters().Length; i++)
                        {
                            // Enum parameters are parsed from the value's text, so "COBERTURA"
                            // becomes AcoesDependente.COBERTURA. Other values go through
                            // Convert.ChangeType.
                            if (parametros[i].ParameterType.IsEnum)
                            {
                                argumentos[i] = Enum.Parse(parametros[i].ParameterType, item.Parametros[i].ToString());
                            }
                            else
                            {
                                argumentos[i] = Convert.ChangeType(item.Parametros[i], parametros[i].ParameterType);
                            }
                        }
                        var page = (Page)construtor.Invoke(argumentos);
                        await this.Detail.Navigation.PushAsync(page);
                    }
                }
                }
                catch (Exception ex)
                {
                    // As on the home grid, any failure of a menu action (reflection, network) is
                    // shown to the member as its message text.
                    await DisplayAlert("Erro", ex.Message, "OK");
                }
                // This runs after success and after a caught failure alike. Clearing the selection
                // lets the same item be tapped again, and the menu is closed.
                menuPage.ltvItens.SelectedItem = null;
                IsPresented = false;
            }
            return;
        }
    }
}
