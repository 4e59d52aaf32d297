/*
 * Builds the settings object that the shared base application is constructed with. The constructor
 * passes the result of the static factory straight to the base constructor, and that result
 * reaches the base class through no other path. Each call to the factory returns a newly allocated
 * Configuracoes. It holds the page types for the master, main, start and login screens, four
 * service endpoints and a heading string. It also holds a flag for dependants' clinical records
 * and the branding and menu definition.
 */
using IxvoZa.Associado.Pages;
using System.Collections.Generic;
using IxvoZa.Core.Configuracao;
using IxvoZa.Planos.Associado;
using IxvoZa.Planos.Associado.Pages;
using Xamarin.Forms.Xaml;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]

namespace Associado.DorvoVio
{
    /// <summary>
    /// Adds no members of its own; everything it contributes travels through the base-constructor
    /// argument.
    /// </summary>
    public class App : BaseApp
    {
        /// <summary>
        /// The factory has to be static because a base-constructor argument is evaluated before the
        /// instance exists, when instance members cannot yet be referenced.
        /// </summary>
        public App() : base(configuracoesPadrao())
        {
        }

        /// <summary>
        /// Public and static, so these defaults can be obtained without constructing an App. Every
        /// call allocates new objects, including the menu list, so a caller that changes the
        /// returned settings does not alter another caller's copy.
        /// </summary>
        public static Configuracoes configuracoesPadrao()
        {
            // Menu entries take different shapes: some set only Tipo, some only Comando, some set
            // both, and Chat and Sair set neither. Only two entries pass Parametros: an action
            // constant for the beneficiaries list and a URL for the benefits club. The user
            // header's background repeats the corPadrao value, and descricao is left empty.
            return new Configuracoes
            {
                usarMasterPage = true,
                paginaMaster = typeof(PagMaster),
                paginaPrincipal = typeof(PagPrincipal),
                paginaInicial = typeof(PagInicial),
                paginaLogin = typeof(PagLogin),
                
                webApi = "https://odontovida.example/mobile/UsuarioPlano.svc",
                webApp = "https://odontovida.example",
                webApiV2 = "https://odontovida.example/v2/api",
                webApiPlano = "https://odontovida.example",

                conhecaoNos = "CONHEÇA A ODONTOVIDA",

                // The clinical record entry opens the dependants' list for a titular.
                PermiteTitularVisualizarFichaClinicaDependentes = true,

                aplicacao = new Aplicacao()
                {
                    corPadrao = "#b00e15",
                    descricao = "",
                    nome = "Odontovida Usuários",
                    site = "https://odontovida.example/",

                    menu = new Menu()
                    {
                        usuarioFundoCor = "#b00e15",
                        usuarioTextoCor = "#ffffff",
                        textoCor = "#000000",
                        rodapeTextoCor = "#000000",

                        // One entry for each command and page the menu opens, drawer and home grid alike; each
                        // with its own icon, the home grid's button.
                        itens = new List<MenuItem>
                        {
                            new MenuItem { Titulo = "Meus Dados", Icone = "dependente2", Tipo = typeof(PagDependente) },
                            new MenuItem { Titulo = "Beneficiários", Icone = "beneficiarios", Tipo = typeof(PagDependentes), Parametros = new object[] { AcoesDependente.LISTA_NORMAL } },
                            new MenuItem { Titulo = "Usuários do Plano", Icone = "usuarios", Tipo = typeof(PagUsuarios) },
                            new MenuItem { Titulo = "Carteirinha Virtual", Icone = "iconeCartoes", Comando = "cartao_virtual", Tipo = typeof(PagCarteira) },
                            new MenuItem { Titulo = "Token de Atendimento", Icone = "token", Comando = "token_atendimento" },
                            new MenuItem { Titulo = "Agendamento", Icone = "agenda", Tipo = typeof(PagAgenda) },
                            new MenuItem { Titulo = "Rede de Atendimento", Icone = "localizacao", Comando = "rede_atendimento" },
                            new MenuItem { Titulo = "Cobertura", Icone = "carencia_cobertura", Comando = "cobertura" },
                            new MenuItem { Titulo = "Ficha Clínica", Icone = "utilizacao", Comando = "ficha_clinica", Tipo = typeof(PagFichaClinica) },
                            new MenuItem { Titulo = "Financeiro", Icone = "iconeFaturas", Comando = "financeiro", Tipo = typeof(PagFaturas) },
                            new MenuItem { Titulo = "Chamados", Icone = "solicitacao", Tipo = typeof(PagChamados) },
                            new MenuItem { Titulo = "Imposto de Renda", Icone = "imposto_renda", Tipo = typeof(PagIr) },
                            new MenuItem { Titulo = "Fale Conosco", Icone = "fale_conosco", Tipo = typeof(PagContato) },
                            new MenuItem { Titulo = "Convênios", Icone = "pagamentos", Tipo = typeof(PagConvenio) },
                            new MenuItem { Titulo = "Utilitários", Icone = "download", Tipo = typeof(PagUtilitarios) },
                            new MenuItem { Titulo = "Clube de Vantagens", Icone = "star", Tipo = typeof(PagClubeDeVantagens), Parametros = new object[] { "https://odontovida.example/clube-de-vantagens" } },
                            new MenuItem { Titulo = "PIN-SS", Icone = "infopin", Comando = "pinss", Tipo = typeof(PagPinssMenu) },
                            new MenuItem { Titulo = "Trocar Senha", Icone = "logosenha", Tipo = typeof(PagTrocarSenha) },
                            new MenuItem { Titulo = "Atendimento Online", Icone = "email", Tipo = typeof(PagChat) },
                            new MenuItem { Titulo = "Chat", Icone = "chat" },
                            new MenuItem { Titulo = "Sair", Icone = "seta" },
                        }
                    },
                }
            };
        }

        

    }
}
