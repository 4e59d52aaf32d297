using IxvoZa.Associado.Pages;
using IxvoZa.Core.Configuracao;
using IxvoZa.Planos.Associado;
using Xamarin.Forms.Xaml;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]

namespace Associado.DorvoVio
{
    public class App : BaseApp
    {
        public App() : base(configuracoesPadrao())
        {
        }

        /// <summary>
        /// Static, so the defaults can be read without building an App; each call returns a new
        /// object, so changing one leaves the others alone.
        /// </summary>
        public static Configuracoes configuracoesPadrao()
        {
            // The same red is both corPadrao and the menu's user background; change them together
            // to keep the brand colour consistent.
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
                        rodapeTextoCor = "#000000"
                    },
                }
            };
        }

        

    }
}
