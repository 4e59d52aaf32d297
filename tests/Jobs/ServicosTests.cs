/*
 * Runs the service pages from the drawer or the home icons and checks the rendered screen, the
 * recorded external actions, or files written to disk. These pages cover income tax, contacts,
 * convênios, downloads, the benefits club and the chat. `Abrir` signs in and opens one drawer
 * entry, and the plan it signs in with decides what some lists hold. Some tests empty a server
 * list or blank a configured address first, to reach the empty-list and unavailable cases.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using IxvoZa.Planos.Associado;
using Xunit;

namespace Associado.Tests.Jobs
{
    /// <summary>Service jobs: income-tax statement, contact us, convênios, file downloads, benefits club, chat.</summary>
    public class ServicosTests
    {
        /// <summary>
        /// Signs in under the given plan and opens the named drawer entry, returning the screen
        /// text. The default plan has income-tax years, while ODONTO TOTAL has none.
        /// </summary>
        private static string Abrir(Sessao s, string entrada, string plano = "ODONTO ESSENCIAL")
        {
            s.Entrar("11144477735", "maria123", plano);
            return s.Executar("menu", "tap " + entrada);
        }

        [Fact]
        public void J38_IncomeTax_AYearOpensItsStatementSavedOnThePhone()
        {
            using var s = new Sessao();
            // The newest year listed is the year of the date 365 days ago, and the next is the
            // year of the date 730 days ago.
            int ano = DateTime.Today.AddDays(-365).Year;

            Assert.Contains($"== PagIr: Imposto de Renda ==\n- {ano}\n- {DateTime.Today.AddDays(-730).Year}\n", Abrir(s, "Imposto de Renda"));

            var tela = s.Executar($"tap {ano}");
            Assert.StartsWith("== PagIrDetalhe: Imposto de Renda Detalhado ==\n[web] ", tela);
            // The screen's second line is "[web] " followed by the path of the saved statement, so
            // the prefix is cut off to get the path.
            var caminho = tela.Split('\n')[1].Substring("[web] ".Length);
            Assert.EndsWith($"IR_{ano}.pdf", caminho);
            // The file on disk must hold exactly the bytes of the server's base64 document for
            // that year.
            var documento = s.Servidor.Dados["impostoRenda"].AsArray().First(i => i["ano"].ToString() == ano.ToString())["documento"].ToString();
            Assert.Equal(Convert.FromBase64String(documento), File.ReadAllBytes(caminho));
        }

        [Fact]
        public void J38_IncomeTax_NoYearsForThePlan_IsToldAndClosed()
        {
            using var s = new Sessao();

            Assert.Contains("-- alerta: Erro --\nNenhuma informação para listagem\n", Abrir(s, "Imposto de Renda", "ODONTO TOTAL"));
            Assert.StartsWith("== PagInicial", s.Executar("answer OK"));
        }

        [Fact]
        public void J39_ContactUs_FromTheHomeIconsAndTheMenu_EachContactOpensItsAction()
        {
            using var s = new Sessao();
            s.Entrar("11144477735", "maria123", "ODONTO ESSENCIAL");

            var tela = s.Executar("tap whatsapp");
            Assert.StartsWith("== PagContato: Fale Conosco ==\n- 11999990000 | Atendimento pelo WhatsApp\n", tela);
            Assert.DoesNotContain("1140041234", tela);
            // Tapping the WhatsApp number opens it with 55 put in front, so 11999990000 becomes
            // 5511999990000.
            Assert.StartsWith("[abrir] https://wa.me/5511999990000\n", s.Executar("tap 11999990000"));
            Assert.Contains("- 1140041234 | Central de atendimento", s.Executar("back", "tap fone"));

            // From the menu, every contact kind is listed, and each one opens its own action:
            // phones the dialer, the e-mail address the mail composer, the portal the browser.
            tela = s.Executar("back", "menu", "tap Fale Conosco");
            Assert.Contains("- atendimento@odontovida.example | Resposta em até 2 dias úteis\n- odontovida.example | Portal do beneficiário", tela);
            Assert.StartsWith("[discador] 1140041234\n", s.Executar("tap 1140041234"));
            Assert.StartsWith("[discador] 11999998888\n", s.Executar("tap 11999998888"));
            Assert.StartsWith("[e-mail] para atendimento@odontovida.example", s.Executar("tap atendimento@"));
            Assert.StartsWith("[navegador] https://odontovida.example\n", s.Executar("tap Portal do beneficiário"));
        }

        [Fact]
        public void J40_Convenios_ListedFromTheServer()
        {
            using var s = new Sessao();

            var tela = Abrir(s, "Convênios");

            Assert.Contains("== PagConvenio: Convênios ==\n- Farmácias Bem Estar: 15% de desconto em medicamentos\n- Ótica Visão Clara", tela);
            Assert.Contains("- Academia Movimento: matrícula gratuita", tela);
        }

        [Theory]
        [InlineData("Fale Conosco", "contatosOperadora", "Nenhum contato encontrado.")]
        [InlineData("Convênios", "convenios", "Nenhuma informação para listagem")]
        public void J39_J40_EmptyList_IsToldAndClosed(string entrada, string lista, string aviso)
        {
            using var s = new Sessao();
            // An empty server list makes the page raise an alert with a blank title instead of
            // opening, and answering Ok returns home.
            s.Servidor.Dados[lista] = new JsonArray();

            Assert.Contains($"-- alerta:  --\n{aviso}\n", Abrir(s, entrada));
            Assert.StartsWith("== PagInicial", s.Executar("answer Ok"));
        }

        [Fact]
        public void J41_Utilities_AFileOpensInTheBrowser()
        {
            using var s = new Sessao();

            Assert.Contains("> Download de Arquivos", Abrir(s, "Utilitários"));
            var tela = s.Executar("tap Download de Arquivos");
            // Each downloadable file is listed with its name and extension, and tapping one hands
            // its address to the browser.
            Assert.Contains("== PagDownloadArquivos: Download de arquivos ==\n- Manual do beneficiário | pdf\n- Rol de procedimentos | pdf\n- Formulário de reembolso | docx", tela);
            Assert.StartsWith("[navegador] https://odontovida.example/arquivos/rol-de-procedimentos.pdf\n", s.Executar("tap Rol de procedimentos"));
        }

        [Fact]
        public void J42_BenefitsClub_ShowsItsUrlInTheWebView()
        {
            using var s = new Sessao();

            Assert.StartsWith("== PagClubeDeVantagens: Clube de Vantagens ==\n[web] https://odontovida.example/clube-de-vantagens\n", Abrir(s, "Clube de Vantagens"));
        }

        [Fact]
        public void J45_Chat_TheMenuOpensTheChatUrl_OnlineServiceShowsTheWebChat()
        {
            using var s = new Sessao();

            // The Chat entry leaves the app for the browser, while Atendimento Online opens an
            // in-app page with a web view.
            Assert.StartsWith("[navegador] https://odontovida.example/chat\n", Abrir(s, "Chat"));
            Assert.StartsWith("== PagChat: Atendimento Online ==\nCHAT\n[web] https://chat.blip.ai/?appKey=YOUR_APP_KEY\n", s.Executar("menu", "tap Atendimento Online"));
        }

        [Fact]
        public void J45_Chat_NoChatUrl_IsTold()
        {
            using var s = new Sessao();
            s.Entrar("11144477735", "maria123", "ODONTO ESSENCIAL");
            // The address is blanked after sign-in, so the Chat entry must show the message and
            // record no external action at all.
            BaseApp.configuracoes.ConfigApp.URLChat = "";

            Assert.Contains("Chat não disponível no momento", s.Executar("menu", "tap Chat"));
            Assert.Empty(s.Tela.Acoes);
        }
    }
}
