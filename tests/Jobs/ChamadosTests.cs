/*
 * Drives the member app's support-ticket screens through a Sessao, which sends text commands and
 * returns the rendered screen text. Each test then reads the fake server's JSON store to check
 * what was saved. Every test starts a fresh Sessao, which is disposed at the end, and reaches the
 * ticket list through Chamados. From there it taps, types and answers dialogs. Chamado finds a
 * stored ticket by id so a test can seed or count its messages and attachments. The Linha
 * constants match the two seeded tickets as they appear on the list, one in progress and one
 * closed.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Associado.Tests.Jobs
{
    /// <summary>Support ticket jobs: the list and its filter, a new ticket, its messages, a new interaction, attachments.</summary>
    public class ChamadosTests
    {
        // Maria's tickets 1 ("Em andamento", Financeiro - Segunda via de boleto) and 2 ("Fechado", Rede credenciada).
        private const string Linha1 = "#202400000001 | Em andamento | Financeiro - Segunda via de boleto",
            Linha2 = "#202400000002 | Fechado | Rede credenciada - Atendimento na clínica";

        /// <summary>
        /// Logs in with the fixed login, password and plan, then opens the ticket list from the
        /// menu. It returns that list screen's text, and every test here calls it before anything
        /// else.
        /// </summary>
        private static string Chamados(Sessao s)
        {
            s.Entrar("11144477735", "maria123", "ODONTO ESSENCIAL");
            return s.Executar("menu", "tap Chamados");
        }

        /// <summary>
        /// Single throws when no ticket, or more than one, has the id, so a change in the seed data
        /// fails the test at once. OfType&lt;JsonObject&gt; skips any entry that is not an object.
        /// </summary>
        private static JsonObject Chamado(Sessao s, int id) => s.Servidor.Dados["chamados"].AsArray().OfType<JsonObject>().Single(c => (int)c["id"] == id);

        [Fact]
        public void J22_Tickets_ListedAndFilteredByState()
        {
            using var s = new Sessao();

            var tela = Chamados(s);
            Assert.Contains("== PagChamados: Chamados ==\nbarra: [ Busca ] [ Novo ]", tela);
            Assert.Contains(Linha1, tela);
            Assert.Contains(Linha2, tela);

            // The filter is an options sheet. Answering with a state reloads the list with only
            // the tickets in that state.
            Assert.Contains("-- opções: Filtrar por: --\n[ Não aberto ] [ Em andamento ] [ Fechado ] [ Todos ] [ Cancelar ]", s.Executar("tap Busca"));
            tela = s.Executar("answer Fechado");
            Assert.Contains(Linha2, tela);
            Assert.DoesNotContain(Linha1, tela);
            tela = s.Executar("tap Busca", "answer Em andamento");
            Assert.Contains(Linha1, tela);
            Assert.DoesNotContain(Linha2, tela);
            // No seeded ticket is "Não aberto", so no protocol at all (each starts "#2024") may
            // appear.
            Assert.DoesNotContain("#2024", s.Executar("tap Busca", "answer Não aberto"));
            Assert.Contains(Linha2, s.Executar("tap Busca", "answer Todos"));
        }

        [Fact]
        public void J22_Tickets_NoneIsTold_AlsoByTheFilter()
        {
            using var s = new Sessao();
            // The ticket array is emptied before login, so the list loads nothing.
            s.Servidor.Dados["chamados"] = new JsonArray();

            // An empty list opens an error alert rather than a list. The alert must be answered
            // with "OK" before the filter button can be tapped.
            Assert.Contains("-- alerta: Erro --\nNenhum chamado encontrado.", Chamados(s));
            Assert.Contains("Nenhum chamado encontrado.", s.Executar("answer OK", "tap Busca", "answer Todos"));
        }

        [Fact]
        public void J23_NewTicket_StoredWithTheWholeMessageAndListed()
        {
            using var s = new Sessao();
            Chamados(s);

            // The message holds '&', 'º' and '#', which checks that the text reaches the server
            // whole and unescaped. Pickers are chosen subject first, then detailed subject.
            var tela = s.Executar("tap Novo", "pick Cadastro", "pick Alteração de dados", "type txtMensagem Mudei: Rua A & B, nº 10 #5", "tap Enviar");

            // The new ticket is appended after the seeded ones, so Last finds it. Its protocol is
            // assigned on the server and read back to match the success alert.
            var novo = s.Servidor.Dados["chamados"].AsArray().OfType<JsonObject>().Last();
            Assert.Contains($"-- alerta: Chamados --\nChamado aberto com sucesso. Protocolo {novo["protocolo"]}.", tela);
            Assert.Equal("Alteração de dados", novo["assuntoDetalhado"].ToString());
            Assert.Equal("Mudei: Rua A & B, nº 10 #5", novo["mensagens"][0]["mensagem"].ToString());
            // Answering the alert returns to the list, where the new ticket shows in state "Não
            // aberto".
            Assert.Contains($"#{novo["protocolo"]} | Não aberto | Cadastro - Alteração de dados", s.Executar("answer OK"));
        }

        [Fact]
        public void J23_NewTicket_ItsThreeChecks()
        {
            using var s = new Sessao();
            Chamados(s);

            // Checks run in this order: subject, detailed subject, message. Each test step fills
            // one more field after dismissing the previous alert.
            Assert.Contains("-- alerta: Erro --\nSelecione o assunto\n", s.Executar("tap Novo", "tap Enviar"));
            Assert.Contains("-- alerta: Erro --\nSelecione o assunto detalhado\n", s.Executar("answer OK", "pick Financeiro", "tap Enviar"));
            Assert.Contains("-- alerta: Erro --\nPor favor, digite a mensagem\n", s.Executar("answer OK", "pick Reembolso", "tap Enviar"));
            // None of the three refused sends added a ticket, so only the two seeded ones remain.
            Assert.Equal(2, s.Servidor.Dados["chamados"].AsArray().Count);
        }

        [Fact]
        public void J24_TicketMessages_ShownAndRefreshedByPulling()
        {
            using var s = new Sessao();
            Chamados(s);

            // A ticket is tapped by part of its subject, which opens its detail page with the
            // state, subject and interactions.
            var tela = s.Executar("tap Segunda via");
            Assert.Contains("== PagChamado ==\nbarra: [ Interação ] [ Arquivos ]", tela);
            Assert.Contains("Em andamento\nFinanceiro - Segunda via de boleto\nInterações:", tela);
            Assert.Contains("| MARIA APARECIDA SILVA | Não recebi o boleto deste mês.", tela);

            // A reply is written straight into the server store, where the open page cannot see it
            // until it reloads.
            Chamado(s, 1)["mensagens"].AsArray().Add(new JsonObject { ["data"] = "13/12/2026 10:00", ["mensagem"] = "Boleto reenviado.", ["responsavel"] = "Central de Atendimento" });
            // "pull" refreshes the page, which fetches the messages again and now lists the added
            // reply.
            Assert.Contains("- 13/12/2026 10:00 | Central de Atendimento | Boleto reenviado.", s.Executar("pull"));
        }

        [Fact]
        public void J25_NewInteraction_StoredAndListedOnTheTicket()
        {
            using var s = new Sessao();
            Chamados(s);

            // The '%' and '&' check that the interaction text is stored exactly as typed.
            var tela = s.Executar("tap Segunda via", "tap Interação", "type txtMensagem Ainda não chegou: 50% & mais", "tap Enviar");

            // After sending, the app is back on the ticket page, and the new message is already
            // listed there.
            Assert.StartsWith("== PagChamado ==", tela);
            Assert.Contains("| MARIA APARECIDA SILVA | Ainda não chegou: 50% & mais", tela);
            Assert.Equal("Ainda não chegou: 50% & mais", Chamado(s, 1)["mensagens"].AsArray().Last()["mensagem"].ToString());
        }

        [Theory]
        [InlineData("Segunda via", "", "Por favor, digite a mensagem")]
        [InlineData("Rede credenciada", "Obrigada", "Chamado fechado não recebe novas mensagens.")]
        public void J25_NewInteraction_EmptyMessageOrClosedTicket_Refused(string chamado, string mensagem, string aviso)
        {
            using var s = new Sessao();
            Chamados(s);

            s.Executar($"tap {chamado}", "tap Interação");
            // For the empty case nothing is typed and only "tap Enviar" runs; otherwise the type
            // command goes first.
            var tela = s.Executar((mensagem == "" ? new string[0] : new[] { "type txtMensagem " + mensagem }).Append("tap Enviar").ToArray());

            Assert.Contains($"-- alerta: Erro --\n{aviso}\n", tela);
            // Both seeded tickets end with two messages when nothing is added, so a count of two
            // means the refused interaction was not stored.
            Assert.Equal(2, Chamado(s, chamado == "Segunda via" ? 1 : 2)["mensagens"].AsArray().Count);
        }

        // Camera and gallery: the gallery's photo comes back off the main thread.
        [Theory]
        [InlineData("Camera", "Câmera")]
        [InlineData("Biblioteca", "Galeria")]
        public void J26_TicketAttachment_PhotoFromTheTicketPageStoredOnTheServer(string origem, string pergunta)
        {
            using var s = new Sessao();
            // A temp file is filled with fixed image bytes so the path prompt can be answered with
            // a real file.
            var foto = Path.GetTempFileName();
            var png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");
            File.WriteAllBytes(foto, png);
            Chamados(s);

            var tela = s.Executar("tap Segunda via", "tap Arquivos", "tap Adicionar");
            Assert.Contains("-- opções: Selecionar foto a partir de: --\n[ Camera ] [ Biblioteca ] [ Cancelar ]", tela);
            // Each source asks for the file path under its own title: "Câmera" for Camera,
            // "Galeria" for Biblioteca.
            Assert.Contains($"-- pergunta: {pergunta} --\nArquivo da foto:", s.Executar("answer " + origem));
            Assert.Contains("-- alerta: Sucesso --\nArquivo anexado com sucesso.", s.Executar("answer " + foto));

            // Single also asserts that exactly one attachment was stored on the ticket.
            var arquivo = Chamado(s, 1)["arquivos"].AsArray().Single();
            // The server keeps the contents as Base64, so they are compared with the Base64 of the
            // bytes that were written.
            Assert.Equal(Convert.ToBase64String(png), arquivo["conteudo"].ToString());
            // The stored name is a fresh GUID, not the temp file's name.
            Assert.True(Guid.TryParse(arquivo["nome"].ToString(), out _));
            File.Delete(foto);
        }

        [Fact]
        public void J26_TicketAttachment_CancelledOrMissingPhoto_StoresNothing()
        {
            using var s = new Sessao();
            Chamados(s);

            // Answering the file prompt with "Cancel" leaves without uploading anything.
            s.Executar("tap Segunda via", "tap Arquivos", "tap Adicionar", "answer Camera", "answer Cancel");
            // A path that does not exist surfaces the file-not-found exception text in an error
            // alert.
            Assert.Contains("-- alerta: Erro --\nCould not find file", s.Executar("tap Adicionar", "answer Biblioteca", "answer " + Path.Combine(Path.GetTempPath(), "nao-existe.png")));
            // Neither the cancelled attempt nor the failed one stored an attachment.
            Assert.Empty(Chamado(s, 1)["arquivos"].AsArray());
        }
    }
}
