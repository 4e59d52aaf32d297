/*
 * Drives a signed-in member through the home page and its notifications by sending text commands
 * to a `Sessao` and checking the rendered screen text or the server's stored data. The `Itens`
 * table feeds one test that opens every menu page twice, once from the drawer and once from the
 * grid icon. The other tests check social links, push notifications and the actions they name, and
 * surveys answered from a notification. Every test builds its own session in a `using`, so each
 * one starts from a new sign-in, and most use `Maria()` for it.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using IxvoZa.Associado.Pages;
using IxvoZa.Planos.Associado;
using Xunit;

namespace Associado.Tests.Jobs
{
    /// <summary>Home page and menu, the home page's links, notifications and the survey in a notification.</summary>
    public class InicialNotificacoesTests
    {
        // Each menu entry of the app's settings: its drawer row, its home grid button (icon) and the page it opens for a titular.
        private static readonly (string titulo, string icone, string pagina)[] Itens =
        {
            ("Meus Dados", "dependente2", "PagDependente"), ("Beneficiários", "beneficiarios", "PagDependentes"),
            ("Usuários do Plano", "usuarios", "PagUsuarios"), ("Carteirinha Virtual", "iconeCartoes", "PagDependentes"),
            ("Token de Atendimento", "token", "PagDependentes"), ("Agendamento", "agenda", "PagAgenda"),
            ("Rede de Atendimento", "localizacao", "PagRedeAtendimento"), ("Cobertura", "carencia_cobertura", "PagDependentes"),
            ("Ficha Clínica", "utilizacao", "PagDependentes"), ("Financeiro", "iconeFaturas", "PagFaturasSelecionaMenu"),
            ("Chamados", "solicitacao", "PagChamados"), ("Imposto de Renda", "imposto_renda", "PagIr"),
            ("Fale Conosco", "fale_conosco", "PagContato"), ("Convênios", "pagamentos", "PagConvenio"),
            ("Utilitários", "download", "PagUtilitarios"), ("Clube de Vantagens", "star", "PagClubeDeVantagens"),
            ("PIN-SS", "infopin", "PagPinssMenu"), ("Trocar Senha", "logosenha", "PagTrocarSenha"),
            ("Atendimento Online", "email", "PagChat"), ("Incluir dependente", "outline_group_add_black_18", "PagUsuarios"),
        };

        /// <summary>
        /// Signs in with a CPF, a password and a plan name, and returns the session already on the
        /// home page, ready for commands.
        /// </summary>
        private static Sessao Maria()
        {
            var s = new Sessao();
            s.Entrar("11144477735", "maria123", "ODONTO ESSENCIAL");
            return s;
        }

        /// <summary>
        /// Reads the survey answers the server has stored, skipping any entry that is not a JSON
        /// object. When the node is absent it returns an empty array, so tests can count on
        /// `Single()` or an empty join.
        /// </summary>
        private static JsonObject[] Respostas(Sessao s) => s.Servidor.Dados["respostas"]?.AsArray().OfType<JsonObject>().ToArray() ?? new JsonObject[0];

        /// <summary>
        /// Gives a date that many days from today, formatted day/month/four-digit year; `Dia(-15)`
        /// gives the date fifteen days back. Click actions carry these so their dates stay relative
        /// to whenever the tests run.
        /// </summary>
        private static string Dia(int dias) => DateTime.Today.AddDays(dias).ToString("dd/MM/yyyy");

        [Fact]
        public void J10_Home_ShowsTheMember_AndEveryMenuItemOpensItsPageFromDrawerAndGrid()
        {
            using var s = Maria();

            var inicio = s.Executar("show");
            // The header order is asserted in full. The notification icon comes before the
            // member's name, and one carousel dot is filled.
            Assert.Contains("== PagInicial ==\n> <notificacao>\nMARIA APARECIDA SILVA\n1\n> <imagem>\n●○", inicio);
            Assert.Contains("> <instagram>\n> <facebook>\n> <twitter>\n> <linkedin>\n> <footerbrand>\n> <fone>\n> <whatsapp>", inicio);
            // After each drawer tap, going back is asserted to reach the home page, so the grid
            // icon tap that follows is made from there.
            foreach (var (titulo, icone, pagina) in Itens)
            {
                Assert.StartsWith($"== {pagina}", s.Executar("menu", "tap " + titulo));
                Assert.StartsWith("== PagInicial", s.Executar("back"));
                Assert.StartsWith($"== {pagina}", s.Executar("tap " + icone));
                s.Executar("back");
            }
            // Chat is not a page: both its drawer entry and its grid icon hand the configured chat
            // address to the browser.
            Assert.Contains("[navegador] https://odontovida.example/chat", s.Executar("menu", "tap Chat"));
            Assert.Contains("[navegador] https://odontovida.example/chat", s.Executar("tap chat"));
            var contatos = s.Executar("tap fone");
            Assert.Contains("- 1140041234 | Central de atendimento", contatos);
            Assert.Contains("- 11999990000 | Atendimento pelo WhatsApp", contatos);
            // The WhatsApp icon opens the same page as the phone icon but lists only the WhatsApp
            // contact, so the central's number must be absent.
            var whatsapp = s.Executar("back", "tap whatsapp");
            Assert.Contains("== PagContato: Fale Conosco ==\n- 11999990000 | Atendimento pelo WhatsApp\n", whatsapp);
            Assert.DoesNotContain("1140041234", whatsapp);
            // Leaving needs a confirmation; answering Sim lands on the login page.
            Assert.StartsWith("== PagLogin", s.Executar("back", "menu", "tap Sair", "answer Sim"));
        }

        // A client's own invoices page, configured in place of the app's.
        public class FaturasDoCliente : PagFaturas
        {
        }

        [Fact]
        public void J10_ConfiguredCardAndInvoicesPages_OpenForADependantFromDrawerAndGrid()
        {
            // This user signs in without a plan name and must tap past Aceitar and DEPOIS before
            // the configuration is changed.
            using var s = new Sessao();
            s.Entrar("52998224725", "ana12345");
            s.Executar("tap Aceitar", "tap DEPOIS");
            // With these types configured, both the drawer and the grid must open them, so they
            // override the fixed page names listed in `Itens`.
            BaseApp.configuracoes.paginaCarteira = typeof(PagCarteira);
            BaseApp.configuracoes.pagFaturas = typeof(FaturasDoCliente);

            // Each opening may take several commands, joined by '|' and split into separate
            // arguments when run.
            foreach (var (abrir, pagina) in new[] { ("menu|tap Carteirinha Virtual", "PagCarteira"), ("tap iconeCartoes", "PagCarteira"),
                ("menu|tap Financeiro", "FaturasDoCliente"), ("tap iconeFaturas", "FaturasDoCliente") })
            {
                Assert.StartsWith($"== {pagina}", s.Executar(abrir.Split('|')));
                s.Executar("back");
            }
        }

        [Theory]
        [InlineData("menu", "tap Sair")]
        [InlineData("tap seta", "show")]
        public void J10_Menu_AnErrorOnTheWay_IsShownFromDrawerAndGrid(string abrir, string tocar)
        {
            using var s = Maria();
            // Emptying the server's sessions makes the next request from the session fail with the
            // expired-session message.
            s.Servidor.Dados["sessoes"].AsObject().Clear();

            // The same three commands run in both cases, so the error alert must appear whether
            // the request starts from the drawer or from the grid.
            var tela = s.Executar(abrir, tocar, "answer Sim");

            Assert.Contains("-- alerta: Erro --\nSessão expirada. Faça o login novamente.", tela);
            // Dismissing the alert leaves the member on the home page rather than logging out.
            Assert.StartsWith("== PagInicial", s.Executar("answer OK"));
        }

        [Fact]
        public void J46_SocialIconsFooterLogoAndBanners_OpenTheBrowser()
        {
            using var s = Maria();

            // The banner is tapped, the carousel is advanced with ">", and the banner is tapped
            // again, so the two banner taps must open different addresses.
            s.Executar("tap instagram", "tap facebook", "tap twitter", "tap linkedin", "tap footerbrand", "tap imagem", "tap >", "tap imagem");

            // Only the last seven recorded actions are compared, in tap order.
            Assert.Equal(new[]
            {
                "[navegador] https://www.instagram.com/odontovida.example", "[navegador] https://www.facebook.com/odontovida.example",
                "[navegador] https://twitter.com/odontovida_example", "[navegador] https://www.linkedin.com/company/odontovida-example",
                "[navegador] https://odontovida.example/", "[navegador] http://odontovida.example/campanhas/prevencao",
                "[navegador] http://odontovida.example/clube",
            }, s.Tela.Acoes.TakeLast(7));
        }

        [Fact]
        public void J11_Push_IsCountedListedAndOpened_ItsButtonOpensThePageItNames()
        {
            using var s = Maria();

            // A push has an id, then after " - " a title, a message and an optional click action,
            // separated by '|'.
            s.Executar("push 12 - Avalie sua consulta|Conte como foi a sua restauração.|pagfichaclinica_realizados");
            // The home header refreshes after a trip away: the unread count 1 replaces the
            // notification icon.
            Assert.Contains("== PagInicial ==\n> 1\nMARIA APARECIDA SILVA", s.Executar("tap beneficiarios", "back"));
            // The list shows the title with its arrival time as two-digit day, month, four-digit
            // year, hours and minutes.
            Assert.Matches(@"- Avalie sua consulta \| \d\d-\d\d-\d{4} \d\d:\d\d", s.Executar("tap notificacao"));
            var detalhe = s.Executar("tap Avalie sua consulta");
            Assert.Contains("Titulo\nAvalie sua consulta\nMensagem\nConte como foi a sua restauração.\n[ Avaliar ]", detalhe);
            // The action `pagfichaclinica_realizados` names the clinical record's page for
            // procedures done, so the button must open it there.
            var ficha = s.Executar("tap Avaliar");
            Assert.StartsWith("== PagFichaClinica", ficha);
            Assert.Contains("PROCEDIMENTOS REALIZADOS\n- Restauração de resina composta", ficha);
            // Once the notification is opened, the header on return shows the icon again instead
            // of a count.
            Assert.Contains("== PagInicial ==\n> <notificacao>\nMARIA", s.Executar("back", "back", "back"));
        }

        [Fact]
        public void J11_PushesWhileLoggedOut_AreListedToNobody()
        {
            using var s = Maria();
            // Both pushes arrive after logout, so after signing back in the list must be empty.
            s.Executar("menu", "tap Sair", "answer Sim", "push 1 - Aviso|Primeiro.", "push 2 - Aviso|Segundo.");
            s.Entrar("11144477735", "maria123", "ODONTO ESSENCIAL");

            var lista = s.Executar("tap notificacao");

            Assert.Contains("Não há notificações para você aqui!", lista);
            Assert.DoesNotContain("- Aviso", lista);
        }

        [Theory]
        [InlineData("pagagenda-data={hoje+12}", "CLIQUE AQUI", "== PagAgendaHorariosMarcados: Agenda ==\n- CLÍNICA | Clínica Sorriso Centro")]
        [InlineData("pagagenda-data=01/01/2000", "CLIQUE AQUI", "-- alerta:  --\nConsulta já realizada ou não encontrada.")]
        [InlineData("pagAvaliacao_ultimo-data={hoje-15}", "Avaliar", "== PagAvaliacao: Avaliação ==")]
        [InlineData("pagfichaclinica_realizados-data={hoje-40}", "Avaliar", "PROCEDIMENTOS REALIZADOS\n- Consulta odontológica inicial | #81000065")]
        [InlineData("https://odontovida.example/campanhas/prevencao", "CLIQUE AQUI", "[navegador] https://odontovida.example/campanhas/prevencao\n== PagNotificacaoDetalhe")]
        public void J11_ClickAction_OpensThePageItNames(string acao, string botao, string esperado)
        {
            using var s = Maria();
            // The placeholders become dates relative to today, so `{hoje+12}` turns into the date
            // twelve days ahead. The fixed past date in one case leads to the not-found alert.
            acao = acao.Replace("{hoje+12}", Dia(12)).Replace("{hoje-15}", Dia(-15)).Replace("{hoje-40}", Dia(-40));

            var tela = s.Executar($"push 5 - Aviso|Texto.|{acao}", "tap notificacao", "tap Aviso", "tap " + botao);

            Assert.Contains(esperado, tela);
            // The evaluation opened for the last appointment must show the restoration. The
            // clinical record filtered from forty days back must not.
            if (acao.StartsWith("pagAvaliacao"))
                Assert.Contains("Restauração de resina composta", tela);
            if (acao.StartsWith("pagfichaclinica"))
                Assert.DoesNotContain("Restauração", tela);
        }

        [Fact]
        public void J12_Survey_RadioAnswerIsSentAndStored()
        {
            using var s = Maria();

            var pesquisa = s.Executar("push 77 - Pesquisa de satisfação|Responda a nossa pesquisa.", "tap notificacao", "tap Pesquisa de satisfação");
            // Survey 77 asks a single-choice question with three options and an Avançar button.
            Assert.Contains("Como você avalia o nosso atendimento?\n> ( ) Ótimo\n> ( ) Bom\n> ( ) Ruim\n[ Avançar ]", pesquisa);
            // Ruim is tapped before Bom, so only the last choice must be sent.
            var tela = s.Executar("tap Ruim", "tap Bom", "tap Avançar");

            Assert.Contains("-- alerta: Sucesso --\nAgradecemos sua participação.", tela);
            var resposta = Respostas(s).Single();
            // All five stored fields are compared at once: option id and text, the two codes, and
            // the signed-in member's CPF.
            Assert.Equal((2, "Bom", 1, 5, "11144477735"), ((int)resposta["idRespostaBanner"], (string)resposta["respostaTexto"], (int)resposta["codigo"], (int)resposta["origem_informacao"], (string)resposta["cpf"]));
        }

        /// <summary>
        /// In survey 79, Agendamento is tapped twice, which unticks it, so only Faturas and
        /// Carteirinha are stored. Survey 78 stores free text under its own id.
        /// </summary>
        [Theory]
        [InlineData("79", "tap Faturas|tap Agendamento|tap Carteirinha|tap Agendamento", "6:Faturas 7:Carteirinha")]
        [InlineData("78", "type resposta Mais horários aos sábados", "78:Mais horários aos sábados")]
        public void J12_Survey_CheckAndTextAnswersAreStored(string banner, string respostas, string armazenadas)
        {
            using var s = Maria();
            s.Executar($"push {banner} - Pesquisa|Responda.", "tap notificacao", "tap Pesquisa");

            // Avançar is appended after the answers so it always runs last.
            var tela = s.Executar(respostas.Split('|').Append("tap Avançar").ToArray());

            Assert.Contains("Agradecemos sua participação.", tela);
            // Stored answers are joined in storage order as id:text pairs.
            Assert.Equal(armazenadas, string.Join(" ", Respostas(s).Select(r => $"{r["idRespostaBanner"]}:{r["respostaTexto"]}")));
        }

        [Fact]
        public void J12_Survey_ServerFailure_ShowsUnavailable()
        {
            using var s = Maria();
            s.Executar("push 77 - Pesquisa|Responda.", "tap notificacao", "tap Pesquisa", "tap Bom");
            // Its answers' store broken, the server fails the request (HTTP 500).
            s.Servidor.Dados["respostas"] = "indisponível";

            var tela = s.Executar("tap Avançar");

            Assert.Contains("-- alerta: Erro --\nSistema indisponível, por favor tente mais tarde!", tela);
        }
    }
}
