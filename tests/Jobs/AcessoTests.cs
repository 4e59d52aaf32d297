/*
 * Drives the sign-in side of the app through a Sessao, a scripted session. Its Executar takes
 * commands such as tap, type, answer and menu and returns the screen as text, and Entrar logs in
 * and can answer the plan sheet. Each test builds its own Sessao in a using block and disposes it
 * at the end. The helpers read users, contacts and sessions straight out of Servidor.Dados, the
 * server's JSON store, so a test checks both what the screen shows and what the server kept. Some
 * tests empty or replace parts of that store mid-flow to force a server failure at a chosen step.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Associado.Tests.Jobs
{
    /// <summary>Sign-in jobs: log in, help, passwords, first access, contacts, LGPD, app rating, plan switch, log out.</summary>
    public class AcessoTests
    {
        /// <summary>
        /// Constants rather than readonly fields because InlineData attributes below take Joao and
        /// Maria, and attribute arguments must be compile-time constants; compared with the store
        /// as text through ToString.
        /// </summary>
        private const string Maria = "11144477735", Ana = "52998224725", Pedro = "39053344705", Joao = "15350946056";

        /// <summary>
        /// Matches on the text of each user's cpf node. When no user matches, the result is null,
        /// and the indexers the tests apply to it then throw instead of failing an assertion.
        /// </summary>
        private static JsonObject Usuario(Sessao s, string cpf) =>
            s.Servidor.Dados["usuarios"].AsArray().OfType<JsonObject>().FirstOrDefault(u => u["cpf"].ToString() == cpf);

        /// <summary>
        /// The objects returned are the store's own nodes, so writing to them changes what the
        /// server sees. The int cast throws if a contact has no CodigoSequencial; 1 is Maria's and
        /// 2 is João's in these tests.
        /// </summary>
        private static JsonObject[] Contatos(Sessao s, int dependente) =>
            s.Servidor.Dados["contatos"].AsArray().OfType<JsonObject>().Where(c => (int)c["CodigoSequencial"] == dependente).ToArray();

        /// <summary>
        /// Sessions are kept as a JSON object; only its values are taken, so tests can count
        /// sessions and read their fields without knowing the keys.
        /// </summary>
        private static JsonObject[] Sessoes(Sessao s) => s.Servidor.Dados["sessoes"].AsObject().Select(p => (JsonObject)p.Value).ToArray();

        // Maria's contacts made older than the configured interval, so the contact popup is due.
        private static void ContatosAntigos(Sessao s)
        {
            // Writes into the live contact nodes, so the next login reads the old date without any
            // server call.
            foreach (var c in Contatos(s, 1))
                c["tusDtAtualizacao"] = "01/01/2000";
        }

        /// <summary>
        /// Starts from the login page and returns the screen after Avançar; the refusal tests below
        /// pass wrong values through the same path.
        /// </summary>
        private static string PrimeiroAcesso(Sessao s, string cpf, string nome, string nascimento)
        {
            return s.Executar("tap Primeiro acesso", $"type cpf {cpf}", $"type etrNomeCompleto {nome}", $"type etrDataNascimento {nascimento}", "tap Avançar");
        }

        [Fact]
        public void J01_Login_MemberWithTwoPlansPicksOne_OpensHomeOfThatPlan()
        {
            // A fresh session per test: the state changed by one test never reaches another.
            using var s = new Sessao();

            // The third argument answers the plan sheet that a member with more than one plan gets
            // after logging in.
            var tela = s.Entrar(Maria, "maria123", "ODONTO TOTAL");

            Assert.StartsWith("== PagInicial", tela);
            Assert.Contains("MARIA APARECIDA SILVA", tela);
            // Exactly one session exists and it is bound to associado 1002, the same number the
            // plan switch to ODONTO TOTAL leads to further down.
            Assert.Equal(1002, (int)Sessoes(s).Single()["associado"]);
        }

        [Fact]
        public void J02_LoginHelp_ShowsTheServersFirstAccessMessage()
        {
            using var s = new Sessao();

            var tela = s.Executar("tap ajuda");

            // The help text comes from the server, so only the alert header and the start of its
            // text are pinned.
            Assert.Contains("-- alerta: Ajuda --\nNo primeiro acesso use o seu CPF", tela);
        }

        [Fact]
        public void J03_NotYetAClient_OpensTheSiteInTheBrowser()
        {
            using var s = new Sessao();

            s.Executar("tap AINDA NÃO É CLIENTE?");

            // Opening the site is recorded as the last entry of Tela.Acoes with a [navegador]
            // prefix, which is what the assertion reads.
            Assert.Equal("[navegador] http://www.portal.example", s.Tela.Acoes.Last());
        }

        [Fact]
        public void J04_ForgottenPassword_SendsTheCpf_ShowsTheServersMessage()
        {
            using var s = new Sessao();

            var tela = s.Executar("tap Esqueci minha senha", $"type cpf {Ana}", "tap GERAR NOVA SENHA");
            Assert.Contains("Você receberá um e-mail em instantes.", tela);
            // Dismissing the server's message leads back to the login page, not to home.
            Assert.StartsWith("== PagLogin", s.Executar("answer Ok"));

            // The reset mail is found in the store's emails list, addressed to Ana's address on
            // record, and her user is flagged so the next login forces a password change.
            Assert.Equal("ana.silva@exemplo.com.br", s.Servidor.Dados["emails"].AsArray().Single()["para"].ToString());
            Assert.True((bool)Usuario(s, Ana)["trocarSenha"]);
        }

        [Fact]
        public void J05_ForcedPasswordChange_AfterLogin_LogsInAgainByItself()
        {
            using var s = new Sessao();

            // Pedro's seeded user is already flagged, so a correct login lands on the
            // change-password page instead of home.
            Assert.StartsWith("== PagTrocarSenha", s.Entrar(Pedro, "inicial1"));
            s.Executar("type Senha atual inicial1", "type Nova senha nova1234", "type Confirmar nova senha nova1234", "tap Alterar Senha");
            // Dismissing the success alert makes the app log in again with the new password, with
            // no new Entrar call.
            var tela = s.Executar("answer Ok");

            // Logged in again: Pedro's first access in the app brings the contact popup.
            Assert.StartsWith("== popup PagAtualizarContato", tela);
            Assert.Equal("nova1234", Usuario(s, Pedro)["senha"].ToString());
            // Still a single session, and it is Pedro's, so the automatic login did not leave a
            // second session behind.
            Assert.Equal(Pedro, Sessoes(s).Single()["cpf"].ToString());
        }

        [Fact]
        public void J05_ChangePasswordFromTheMenu_ChangesItAndGoesBack()
        {
            using var s = new Sessao();
            s.Entrar(Maria, "maria123", "ODONTO ESSENCIAL");

            // The menu reaches the same change-password page; once changed, the app goes back to
            // home rather than to login.
            s.Executar("menu", "tap Trocar Senha", "type Senha atual maria123", "type Nova senha nova1234", "type Confirmar nova senha nova1234", "tap Alterar Senha");
            var tela = s.Executar("answer Ok");

            Assert.StartsWith("== PagInicial", tela);
            Assert.Equal("nova1234", Usuario(s, Maria)["senha"].ToString());
        }

        [Theory]
        [InlineData("", "", "", "A senha atual deve ser preenchida")]
        [InlineData("maria123", "", "", "A senha nova deve ser preenchida")]
        [InlineData("maria123", "nova1234", "", "A senha de confirmação deve ser preenchida")]
        [InlineData("maria123", "nova1234", "Nova1234", "Confirmação de senha não confere")]
        [InlineData("errada", "nova1234", "nova1234", "A senha atual não confere.")]
        public void ChangePassword_RefusesEachMistake(string atual, string nova, string confirmacao, string mensagem)
        {
            using var s = new Sessao();
            s.Entrar(Maria, "maria123", "ODONTO ESSENCIAL");

            // Each row spoils one field. The first row leaves all three empty and gets the message
            // about the current password, so that field is checked first; the wrong current
            // password is refused only once the other fields pass.
            var tela = s.Executar("menu", "tap Trocar Senha", $"type Senha atual {atual}", $"type Nova senha {nova}", $"type Confirmar nova senha {confirmacao}", "tap Alterar Senha");

            // Matching the header's closing dashes, the message and the line break together pins
            // the whole message, not a prefix of a longer one.
            Assert.Contains($"--\n{mensagem}\n", tela);
            Assert.StartsWith("== PagTrocarSenha", s.Executar("answer Ok"));
            // Whatever the mistake, the stored password stays the seeded one.
            Assert.Equal("maria123", Usuario(s, Maria)["senha"].ToString());
        }

        [Fact]
        public void J06_FirstAccess_FromTheLoginPage_SavesContactsAndMailsThePassword()
        {
            using var s = new Sessao();

            // Matching personal data moves on to the first-access contacts page; nothing is mailed
            // yet.
            Assert.StartsWith("== PagAtualizarContatoPrimeiroAcesso", PrimeiroAcesso(s, Joao, "JOÃO PEDRO SILVA", "05072012"));
            var tela = s.Executar("type Email joao@exemplo.com", "type Confirmar joao@exemplo.com", "type Telefone 11955554444", "tap Atualizar");
            // The screen text is the failure message, so a mismatch shows what the app was
            // displaying.
            Assert.True(tela.Contains("Você receberá um e-mail em instantes."), tela);
            Assert.StartsWith("== PagLogin", s.Executar("answer Ok"));

            // The e-mail is stored in the Telefone field of a contact of dependant 2, João.
            Assert.Contains(Contatos(s, 2), c => c["Telefone"].ToString() == "joao@exemplo.com");
            Assert.Equal("joao@exemplo.com", s.Servidor.Dados["emails"].AsArray().Single()["para"].ToString());
            Assert.True((bool)Usuario(s, Joao)["trocarSenha"]);
        }

        [Theory]
        [InlineData("1535094", "JOÃO PEDRO SILVA", "05072012", "O Campo 'CPF' deve ser preenchido corretamente.")]
        [InlineData(Joao, "", "05072012", "O Campo 'Nome completo' deve ser preenchido.")]
        [InlineData(Joao, "JOÃO PEDRO SILVA", "", "O Campo 'Data de nascimento' deve ser preenchido corretamente.")]
        [InlineData(Joao, "JOÃO PEDRO SILVA", "01011700", "A 'Data de nascimento' está inválida")]
        [InlineData(Joao, "JOÃO PEDRO SILVA", "06072012", "Os dados informados não conferem com o cadastro.")]
        public void FirstAccess_RefusesWrongPersonalData(string cpf, string nome, string nascimento, string mensagem)
        {
            using var s = new Sessao();

            var tela = PrimeiroAcesso(s, cpf, nome, nascimento);

            // Every refusal leaves the user on the first-access page.
            Assert.StartsWith("== PagPrimeiroAcesso", tela);
            Assert.Contains($"--\n{mensagem}\n", tela);
        }

        [Theory]
        [InlineData("", "", "11955554444", "Email inválido.")]
        [InlineData("joao@exemplo.com", "", "11955554444", "Por gentileza confirmar o email.")]
        [InlineData("joao@exemplo.com", "Joao@exemplo.com", "11955554444", "'Email' e 'Confirmar Email' estão diferentes, por gentileza conferir e tentar novamente.")]
        [InlineData("joao@exemplo.com", "joao@exemplo.com", "", "Telefone inválido.")]
        public void FirstAccess_RefusesWrongContacts(string email, string confirmacao, string telefone, string mensagem)
        {
            using var s = new Sessao();
            PrimeiroAcesso(s, Joao, "JOÃO PEDRO SILVA", "05072012");

            // The third row differs from the e-mail only by a capital letter, so the confirmation
            // check is case-sensitive.
            var tela = s.Executar($"type Email {email}", $"type Confirmar {confirmacao}", $"type Telefone {telefone}", "tap Atualizar");

            Assert.Contains($"-- alerta: Alerta --\n{mensagem}\n", tela);
            // No e-mail contact (type 50) was stored for João, so a refused form saves nothing.
            Assert.DoesNotContain(Contatos(s, 2), c => (int)c["tteSequencial"] == 50);
        }

        [Fact]
        public void J07_ContactPopup_WhenContactsAreOld_ShowsThemAndSavesTheChange()
        {
            using var s = new Sessao();
            // Aging the contact dates before login makes the contact popup come up during login.
            ContatosAntigos(s);

            var tela = s.Entrar(Maria, "maria123", "ODONTO ESSENCIAL");
            Assert.StartsWith("== popup PagAtualizarContato", tela);
            Assert.Contains("{✉️ Email:} maria.silva@exemplo.com.br", tela);
            // Both fields are filled from the stored contacts, the phone as (11) and the number.
            Assert.Contains("{📱 Celular ou fixo:} (11)987654321", tela);

            tela = s.Executar("type Email maria@novo.com", "tap Atualizar");
            Assert.Contains("Dados de contato atualizados com sucesso.", tela);
            Assert.StartsWith("== PagInicial", s.Executar("answer OK"));
            // The new address is stored as a type 50 contact of Maria, dependant 1.
            Assert.Contains(Contatos(s, 1), c => (int)c["tteSequencial"] == 50 && c["Telefone"].ToString() == "maria@novo.com");
        }

        [Fact]
        public void J07_ContactCheckFailsAfterLogin_ToldOnTheHomePage()
        {
            using var s = new Sessao();
            // Without a plan argument Entrar stops at the plan sheet, so the store can be broken
            // between the login and the contact check that follows the plan choice.
            s.Entrar(Maria, "maria123");
            // Its contacts' store broken once the plan is asked for, the server fails the contact check (HTTP 500).
            s.Servidor.Dados["contatos"] = "indisponível";

            var tela = s.Executar("answer ODONTO ESSENCIAL");

            Assert.Contains("-- alerta: Erro --\n", tela);
            // The failed check does not stop the login: after the alert the home page opens.
            Assert.StartsWith("== PagInicial", s.Executar("answer OK"));
        }

        [Theory]
        [InlineData("Email", "Email inválido.")]
        [InlineData("Celular", "Celular ou fixo inválido.")]
        public void ContactPopup_RefusesAnEmptyField(string campo, string mensagem)
        {
            using var s = new Sessao();
            ContatosAntigos(s);
            s.Entrar(Maria, "maria123", "ODONTO ESSENCIAL");

            // A type command with no value empties the field.
            var tela = s.Executar($"type {campo}", "tap Atualizar");

            Assert.Contains($"-- alerta: Alerta --\n{mensagem}\n", tela);
            // After the alert the popup stays open for another try.
            Assert.StartsWith("== popup PagAtualizarContato", s.Executar("answer OK"));
        }

        [Fact]
        public void J44_Lgpd_AfterLogin_TermsOpenAndAcceptingStoresIt()
        {
            using var s = new Sessao();

            // Ana's seeded user has no stored consent, so the terms popup comes up right after
            // login, before home.
            var tela = s.Entrar(Ana, "ana12345");
            Assert.StartsWith("== popup PagLgpd", tela);
            Assert.Contains("https://odontovida.example/lgpd/termo-de-privacidade.html", tela);

            // The rating popup waits under the terms.
            Assert.StartsWith("== popup PagAvaliacaoApp", s.Executar("tap Aceitar"));
            // Accepting stores the terms version on Ana's user.
            Assert.Equal("2.0", Usuario(s, Ana)["lgpd"]["versao"].ToString());
        }

        [Theory]
        [InlineData("AVALIAR AGORA", true)]
        [InlineData("DEPOIS", false)]
        public void J35_RateTheApp_RecordsTheAnswer_AvaliarOpensTheStore(string botao, bool loja)
        {
            using var s = new Sessao();
            s.Entrar(Ana, "ana12345");
            // Accepting the terms uncovers the rating popup, which both rows then answer.
            s.Executar("tap Aceitar");

            var tela = s.Executar($"tap {botao}");

            Assert.Contains("== PagInicial", tela);
            // Either answer stores a rating date, so the popup is not due again; only AVALIAR
            // AGORA adds the store action to Tela.Acoes.
            Assert.NotNull(Usuario(s, Ana)["dataUltimaAvaliacaoApp"]);
            Assert.Equal(loja, s.Tela.Acoes.Contains("[loja] market://details?id=Associado.DorvoVio"));
        }

        [Fact]
        public void J35_RateTheApp_DeclineFails_ToldAndThePopupStays()
        {
            using var s = new Sessao();
            s.Entrar(Ana, "ana12345");
            s.Executar("tap Aceitar");
            // With every session gone, the next server call is refused as an expired session.
            s.Servidor.Dados["sessoes"].AsObject().Clear();

            var tela = s.Executar("tap DEPOIS");

            Assert.Contains("-- alerta: Erro --\nSessão expirada. Faça o login novamente.", tela);
            Assert.StartsWith("== popup PagAvaliacaoApp", s.Executar("answer OK"));
        }

        [Fact]
        public void J09_SwitchPlanFromTheMenu_MovesTheSessionToTheOtherPlan()
        {
            using var s = new Sessao();
            s.Entrar(Maria, "maria123", "ODONTO ESSENCIAL");

            // The plan sheet from the menu is answered with the other plan.
            var tela = s.Executar("menu", "tap Planos Contratados", "answer ODONTO TOTAL");
            Assert.Contains("-- alerta: Troca de Plano --\nPlano alterado com sucesso!", tela);
            Assert.StartsWith("== PagInicial", s.Executar("answer OK"));

            Assert.Equal(1002, (int)Sessoes(s).Single()["associado"]);
            // Both associado and dependente move, 1002 and 4, as the other plan's record.
            Assert.Equal(4, (int)Sessoes(s).Single()["dependente"]);
        }

        [Theory]
        [InlineData("menu", "tap Planos Contratados")]
        [InlineData("tap trocaplano", "show")]
        public void J09_SwitchPlanFails_StaysOnThePlan_ASecondTrySwitches(string abrir, string tocar)
        {
            using var s = new Sessao();
            s.Entrar(Maria, "maria123", "ODONTO ESSENCIAL");
            // A deep copy keeps the sessions apart from the store, so clearing the store's node
            // leaves the copy intact and putting it back restores the original session.
            var sessoes = s.Servidor.Dados["sessoes"].DeepClone();
            s.Servidor.Dados["sessoes"].AsObject().Clear();

            // The rows open the plan sheet from the menu, or from the home page's trocaplano
            // button, where show fills the second step.
            var tela = s.Executar(abrir, tocar, "answer ODONTO TOTAL");
            Assert.Contains("-- alerta: Erro --\nSessão expirada. Faça o login novamente.", tela);
            s.Servidor.Dados["sessoes"] = sessoes;
            // After the sessions come back, the same steps switch the plan, so the failed attempt
            // left nothing that blocks a second one.
            tela = s.Executar("answer OK", abrir, tocar, "answer ODONTO TOTAL");

            Assert.Contains("-- alerta: Troca de Plano --\nPlano alterado com sucesso!", tela);
            Assert.Equal(1002, (int)Sessoes(s).Single()["associado"]);
        }

        [Fact]
        public void J08_LogoutFromTheMenu_AsksDisconnectsAndShowsTheLoginPage()
        {
            using var s = new Sessao();
            s.Entrar(Maria, "maria123", "ODONTO ESSENCIAL");

            Assert.Contains("Deseja realmente sair do aplicativo?", s.Executar("menu", "tap Sair"));
            // Answering Não returns to home and keeps the server session.
            Assert.StartsWith("== PagInicial", s.Executar("answer Não"));
            Assert.Single(Sessoes(s));

            var tela = s.Executar("menu", "tap Sair", "answer Sim");

            Assert.StartsWith("== PagLogin", tela);
            // Sim ends the server session as well as returning to login.
            Assert.Empty(Sessoes(s));
        }

        [Theory]
        [InlineData("", "", "Login inválido.")]
        [InlineData(Maria, "", "Senha inválida.")]
        [InlineData(Maria, "errada", "CPF ou senha inválidos.")]
        public void Login_RefusesEachMistakeWithItsMessage(string cpf, string senha, string mensagem)
        {
            using var s = new Sessao();

            var tela = s.Entrar(cpf, senha);

            Assert.Contains($"-- alerta: Erro --\n{mensagem}\n", tela);
            Assert.StartsWith("== PagLogin", s.Executar("answer OK"));
            // No refused login leaves a session on the server.
            Assert.Empty(Sessoes(s));
        }

        [Fact]
        public void Login_CancellingThePlanSheet_StaysOnTheLoginPage()
        {
            using var s = new Sessao();

            // Cancelar on the plan sheet returns to the login page without choosing a plan.
            Assert.StartsWith("== PagLogin", s.Entrar(Maria, "maria123", "Cancelar"));
        }

        [Fact]
        public void ForgottenPassword_RefusesAnEmptyOrUnknownCpf()
        {
            using var s = new Sessao();
            s.Executar("tap Esqueci minha senha");

            // An empty CPF and one the store doesn't know get different messages; after each alert
            // the forgotten-password popup stays open.
            Assert.Contains("-- alerta: Erro --\nO Campo CPF deve ser preenchido.", s.Executar("tap GERAR NOVA SENHA"));
            var tela = s.Executar("answer Ok", "type cpf 12345678900", "tap GERAR NOVA SENHA");
            Assert.Contains("-- alerta: Erro --\nCPF não encontrado.", tela);
            Assert.StartsWith("== popup PagEsqueciMinhaSenha", s.Executar("answer Ok"));
        }
    }
}
