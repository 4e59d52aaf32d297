/*
 * Exercises beneficiary pages reached from Maria's menu on ODONTO ESSENCIAL, mostly through Abrir,
 * and checks the results in the server store through Itens and Dependente. Some tests reach past
 * the screen text. Modelo casts Application.Current.MainPage to get the view model of the page on
 * top, the card is read from Xamarin.Essentials Preferences, and SkiaSharp checks the picture
 * format. Others change BaseApp.configuracoes or seeded records before logging in, to steer which
 * path a page takes. Incluir fills the dependant inclusion form field by field, so each check test
 * can spoil or skip exactly one field.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using IxvoZa.Associado.ViewModels;
using IxvoZa.Planos.Associado;
using SkiaSharp;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace Associado.Tests.Jobs
{
    /// <summary>Beneficiary jobs: member card, dependants, their edit and contacts, inclusion, coverage, service token, PINSS.</summary>
    public class BeneficiarioTests
    {
        /// <summary>
        /// CPFs of the seeded titular and of her spouse, compared with the store's cpf text.
        /// </summary>
        private const string Maria = "11144477735", Ana = "52998224725";

        // Maria, titular of contract 1001 (João id 2 and Ana id 3 are its dependants), on the given menu entry.
        private static string Abrir(Sessao s, string entrada)
        {
            s.Entrar(Maria, "maria123", "ODONTO ESSENCIAL");
            return s.Executar("menu", $"tap {entrada}");
        }

        /// <summary>
        /// The returned objects are the store's live nodes, so writing to them changes what the
        /// server sees next.
        /// </summary>
        private static JsonObject[] Itens(Sessao s, string lista) => s.Servidor.Dados[lista].AsArray().OfType<JsonObject>().ToArray();

        /// <summary>
        /// Single throws if the id is missing or appears twice.
        /// </summary>
        private static JsonObject Dependente(Sessao s, int id) => Itens(s, "dependentes").Single(d => (int)d["id"] == id);

        // The page on top of the detail's stack, and its view model.
        private static T Modelo<T>() => (T)((NavigationPage)((MasterDetailPage)Application.Current.MainPage).Detail).CurrentPage.BindingContext;

        /// <summary>
        /// Invariant culture keeps the slash separators on any machine, so Data(30) is thirty days
        /// ahead written day/month/year.
        /// </summary>
        private static string Data(int dias) => DateTime.Today.AddDays(dias).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);

        [Fact]
        public void J13_MemberCard_TitularPicksADependant_ShowsThatBeneficiarysCard()
        {
            using var s = new Sessao();

            var tela = Abrir(s, "Carteirinha Virtual");
            Assert.Contains("== PagDependentes: Usuários ==", tela);
            // The CPF is masked down to its middle digits.
            Assert.Contains("- NOME | JOÃO PEDRO SILVA | CPF | ***.509.460-** | PARENTESCO | FILHO(A)", tela);

            Assert.StartsWith("== PagCarteira: Carteirinha Virtual ==\n[web] <html>", s.Executar("tap JOÃO"));
            // Opening a card leaves its base64 PNG under the carteira preference; the same text
            // must be embedded as a data URI in the page's HTML.
            var joao = Preferences.Get("carteira", "");
            Assert.Contains("src='data:image/png;base64," + joao + "'", Modelo<CarteiraViewModel>().SourceImg.Html);
            s.Executar("back", "tap ANA");
            var ana = Preferences.Get("carteira", "");

            // Each beneficiary gets a card of their own, a PNG picture.
            Assert.NotEqual(joao, ana);
            foreach (var carteira in new[] { joao, ana })
                Assert.Equal(SKEncodedImageFormat.Png, SKCodec.Create(new MemoryStream(Convert.FromBase64String(carteira))).EncodedFormat);
        }

        [Theory]
        [InlineData(false)] // neither titular nor responsible: the own card
        [InlineData(true)]  // responsible, one beneficiary in the list: that one opens
        public void J13_MemberCard_DependantWithOneBeneficiary_OpensTheCardDirectly(bool responsavel)
        {
            using var s = new Sessao();
            var usuarios = Itens(s, "usuarios");
            var ana = usuarios.Single(u => u["cpf"].ToString() == Ana);
            // The flag is set either way; with true Ana is responsible but still has only herself
            // in the list.
            ana["responsavel"] = responsavel;
            foreach (var dado in new[] { "lgpd", "dataUltimaAvaliacaoApp" }) // as Maria's: no consent or rating popup
                ana[dado] = usuarios.Single(u => u["cpf"].ToString() == Maria)[dado].DeepClone();
            s.Entrar(Ana, "ana12345");

            var tela = s.Executar("menu", "tap Carteirinha Virtual");

            Assert.StartsWith("== PagCarteira", tela);
            // The card opened directly, so back leads home instead of to a list.
            Assert.StartsWith("== PagInicial", s.Executar("back"));
        }

        [Fact]
        public void J14_Dependants_ListDetailsAndOwnData()
        {
            using var s = new Sessao();

            var tela = Abrir(s, "Beneficiários");
            Assert.Contains("- NOME | ANA SOUZA SILVA | CPF | ***.982.247-** | PARENTESCO | CÔNJUGE", tela);
            tela = s.Executar("tap JOÃO");
            // A dependant opened from Beneficiários has the Alterar and Contatos buttons.
            Assert.Contains("barra: [ Alterar ] [ Contatos ]", tela);
            Assert.Contains("NOME\nJOÃO PEDRO SILVA\nCPF\n***.509.460-**\nPARENTESCO\nFILHO(A)\nCONTRATO\n1001", tela);
            Assert.Contains("CARTEIRA\n0001001000021\nCNS\n898001234567892", tela);

            tela = s.Executar("menu", "tap Usuários do Plano");
            Assert.Contains("- NOME | JOÃO PEDRO SILVA | CPF | ***.509.460-** | PARENTESCO | FILHO(A) | SITUAÇÂO | ATIVO", tela);
            // Pulled down to refresh, the list keeps the CPFs masked.
            Assert.Contains("- NOME | JOÃO PEDRO SILVA | CPF | ***.509.460-** |", s.Executar("pull"));
            // Opened from Usuários do Plano, the detail page has no action bar.
            Assert.DoesNotContain("barra:", s.Executar("tap ANA"));

            tela = s.Executar("menu", "tap Meus Dados");
            Assert.Contains("NOME\nMARIA APARECIDA SILVA\nDATA DE NASCIMENTO\n12/03/1980\nNOME DA MÃE\nJOSEFA APARECIDA SILVA\nENDEREÇO\nAvenida Paulista", tela);
            Assert.Contains("CONTATOS\n- 11987654321\n- maria.silva@exemplo.com.br", tela);
        }

        [Fact]
        public void J14_Dependants_NamesMasked_WhenTheSettingsAskForIt()
        {
            using var s = new Sessao();
            s.Entrar(Maria, "maria123", "ODONTO ESSENCIAL");
            // Masking flags set on the live settings after login take effect on the pages opened
            // next. Each name keeps its first word, and the other words keep their first letter,
            // with asterisks after it: MARIA APARECIDA SILVA becomes MARIA A******** S****, eight
            // asterisks after the A of a nine-letter word and four after the S of SILVA.
            BaseApp.configuracoes.ConfigApp.MascaraNomeBeneficiarioAppAssociado = true;
            BaseApp.configuracoes.ConfigApp.MascaraNomeMaeBeneficiarioAppAssociado = true;

            Assert.Contains("- NOME | JOÃO P**** S**** | CPF | ***.509.460-**", s.Executar("menu", "tap Beneficiários"));
            Assert.Contains("NOME DA MÃE\nMARIA A******** S****", s.Executar("tap JOÃO"));
            Assert.Contains("NOME\nMARIA A******** S****\nDATA DE NASCIMENTO", s.Executar("menu", "tap Meus Dados"));
        }

        [Fact]
        public void J15_EditDependant_SavesNameAndBirthDate_TheListShowsThem()
        {
            using var s = new Sessao();
            Abrir(s, "Beneficiários");

            var tela = s.Executar("tap JOÃO", "tap Alterar");
            // The dependant's edit form has no CEP field.
            Assert.DoesNotContain("{cep}", tela);
            tela = s.Executar("type nome João Pedro Silva Santos", "type nascimento 06/07/2012", "tap Alterar");
            Assert.Contains("-- alerta: Atenção --\nAtualização realizada com sucesso!", tela);

            tela = s.Executar("answer OK");
            Assert.StartsWith("== PagDependentes", tela);
            Assert.Contains("- NOME | João Pedro Silva Santos | CPF", tela);
            // The birth date is stored as typed, day/month/year.
            Assert.Equal("06/07/2012", Dependente(s, 2)["nascimento"].ToString());
        }

        [Fact]
        public void J15_EditTitular_CepLookupFillsTheAddress_UnknownCepClearsIt()
        {
            using var s = new Sessao();
            Abrir(s, "Beneficiários");
            s.Executar("tap MARIA", "tap Alterar");

            // An unknown CEP alerts and leaves the street empty.
            var tela = s.Executar("type cep 99999-999");
            Assert.Contains("-- alerta: Atenção --\nCEP não encontrado.", tela);
            Assert.Contains("{EndLogradouro} _", tela);

            tela = s.Executar("answer Ok", "type cep 05422-030", "type EndNumero 250");
            // A known CEP fills the street, the neighbourhood and the city with its state.
            Assert.Contains("{EndLogradouro} Rua dos Pinheiros\n> BAIRRO:\n{bairro} Pinheiros\n> CIDADE:\n{bairroUf} São Paulo - SP", tela);
            s.Executar("tap Alterar", "answer OK");

            Assert.Equal("Rua dos Pinheiros", Dependente(s, 1)["EndLogradouro"].ToString());
            // The house number is stored as a number, not text.
            Assert.Equal(250, (int)Dependente(s, 1)["EndNumero"]);
            Assert.Contains("ENDEREÇO\nRua dos Pinheiros\nNÚMERO\n250", s.Executar("menu", "tap Meus Dados"));
        }

        [Theory]
        [InlineData("type nome", "Por favor, Informe o nome!")]
        [InlineData("type nascimento 31/02/1980", "Data de nascimento invalida!")]
        [InlineData("type nomeMae", "Por favor, Informe o nome da mãe!")]
        [InlineData("type cep", "Por favor, Informe o CEP!")]
        [InlineData("type EndNumero", "Por favor, Informe o número!")]
        public void J15_EditTitular_Checks_TellWhatIsMissing_NothingSaved(string comando, string mensagem)
        {
            using var s = new Sessao();
            Abrir(s, "Beneficiários");
            // Each row first changes the name, so finding the old name in the store proves nothing
            // was saved; the command then empties or spoils one field.
            s.Executar("tap MARIA", "tap Alterar", "type nome Maria A Silva", comando);

            Assert.Contains($"-- alerta: Atenção --\n{mensagem}", s.Executar("tap Alterar"));
            Assert.Equal("MARIA APARECIDA SILVA", Dependente(s, 1)["nome"].ToString());
        }

        [Fact]
        public void J16_Contacts_AddAMobile_DeactivateAnother()
        {
            using var s = new Sessao();
            Abrir(s, "Beneficiários");

            var tela = s.Executar("tap JOÃO", "tap Contatos");
            Assert.Contains("== PagContatosUsuario: Contatos ==\nbarra: [ Novo ]\n- (11) 97654-3210", tela);
            // Choosing CELULAR as the type shows the celular field.
            tela = s.Executar("tap Novo", "tap TIPO", "answer CELULAR", "type celular 11998877665", "type nmContato Meu celular", "tap Concluir");
            Assert.Contains("Contato incluído com sucesso!", tela);
            // The new number is listed first, in (11) 99887-7665 form.
            Assert.Contains("- (11) 99887-7665\n- (11) 97654-3210", s.Executar("answer OK"));

            var novo = Itens(s, "contatos").Last();
            // The new record belongs to João (2), has type 8 for a mobile, keeps the digits only,
            // has origin 5 and is active.
            Assert.Equal(new[] { "2", "8", "11998877665", "Meu celular", "5", "true" },
                new[] { "CodigoSequencial", "tteSequencial", "Telefone", "NmContato", "OrigemInformacao", "Ativo" }.Select(c => novo[c].ToString()));

            // Answering Sim on an existing number deactivates it: record 4 stays in the store with
            // Ativo false and leaves the list.
            s.Executar("tap 97654", "answer Sim");
            Assert.DoesNotContain("97654", s.Executar("show"));
            Assert.False((bool)Itens(s, "contatos").Single(c => (int)c["Codigo"] == 4)["Ativo"]);
        }

        [Theory]
        [InlineData("FIXO", "fixo", "(11) 3322-1100", "1", "1133221100")]
        [InlineData("E-MAIL", "email", "joao@exemplo.com.br", "50", "joao@exemplo.com.br")]
        public void J16_Contacts_FixedAndEmail_StoredAsTheirType(string tipo, string campo, string valor, string tte, string guardado)
        {
            using var s = new Sessao();
            Abrir(s, "Beneficiários");

            s.Executar("tap JOÃO", "tap Contatos", "tap Novo", "tap TIPO", $"answer {tipo}", $"type {campo} {valor}", "tap Concluir", "answer OK");

            var novo = Itens(s, "contatos").Last();
            Assert.Equal((tte, guardado), (novo["tteSequencial"].ToString(), novo["Telefone"].ToString()));
        }

        [Theory]
        [InlineData(null, null, "Por favor, Informe o Tipo!")]
        [InlineData("CELULAR", null, "Por favor, informe o contato!")]
        [InlineData("CELULAR", "type celular 1199887766", "Descrição do contato invalido")]
        [InlineData("FIXO", "type fixo 113322110", "Descrição do contato invalido")]
        public void J16_Contacts_Checks_NothingStored(string tipo, string comando, string mensagem)
        {
            using var s = new Sessao();
            Abrir(s, "Beneficiários");
            var antes = Itens(s, "contatos").Length;
            s.Executar("tap JOÃO", "tap Contatos", "tap Novo");
            if (tipo != null)
                s.Executar("tap TIPO", $"answer {tipo}");

            // With no command, Concluir is tapped; otherwise typing the bad number raises the
            // alert at once.
            var tela = comando == null ? s.Executar("tap Concluir") : s.Executar(comando);

            Assert.Contains($"-- alerta: Atenção --\n{mensagem}", tela);
            // The contact count is unchanged for every refusal.
            Assert.Equal(antes, Itens(s, "contatos").Length);
        }

        // The inclusion form filled in, less what a check is about (a field typed empty or skipped).
        private static string Incluir(Sessao s, string menos = null, string valor = null)
        {
            // Inclusion starts from Usuários do Plano, whose list later shows the request.
            Abrir(s, "Usuários do Plano");
            s.Executar("tap INCLUIR");
            // Valid values for every text field of the form; a row overrides one of them.
            var campos = new[] { ("nome", "Lucas Souza Silva"), ("nascimento", "10/10/2015"), ("cpf", "12345678909"), ("nomeMae", "Ana Souza Silva"), ("proximoPagamento", "09/2024") };
            foreach (var (campo, texto) in campos)
            {
                // The field under test gets the row's value; a null value makes an empty type
                // command, which empties the field.
                s.Executar($"type {campo} {(campo == menos ? valor : texto)}");
                // A field checked on leaving alerts at once; answering it keeps the form usable,
                // so Concluir then shows the check under test.
                if (campo == menos && s.Tela.Mostrar().Contains("-- alerta"))
                    s.Executar("answer OK");
            }
            // dataAdesao is typed only for its own rows and otherwise left as the form sets it,
            // which the stored contract date shows is today.
            if (menos == "dataAdesao")
                s.Executar($"type dataAdesao {valor}");
            // Parentesco and sexo are picked unless the row is about leaving them out.
            if (menos != "parentesco")
                s.Executar("tap PARENTESCO", "answer FILHO(A)");
            if (menos != "sexo")
                s.Executar("tap SEXO", "answer MASCULINO");
            return s.Executar("tap Concluir");
        }

        [Fact]
        public void J17_IncludeDependant_TheServerStoresIt_TheListShowsTheRequest()
        {
            using var s = new Sessao();

            var tela = Incluir(s);
            // The alert title is empty, hence the two spaces, and the text comes from the
            // settings' messages.
            Assert.Contains("-- alerta:  --\n" + BaseApp.configuracoes.Mensagem.InclusaoDependente, tela);

            tela = s.Executar("answer OK");
            Assert.StartsWith("== PagUsuarios", tela);
            // The new dependant shows up masked with status INCLUSÃO SOLICITADA.
            Assert.Contains("- NOME | LUCAS SOUZA SILVA | CPF | ***.456.789-** | PARENTESCO | FILHO(A) | SITUAÇÂO | INCLUSÃO SOLICITADA", tela);
            Assert.StartsWith("== PagInicial", s.Executar("back"));

            var novo = Itens(s, "dependentes").Last();
            // FILHO(A) is stored as relationship code 3, plan 10 and titular 1001; the first
            // payment 09/2024 becomes 202409, year then month, and the contract date is today.
            Assert.Equal(new[] { "12345678909", "10/10/2015", "3", "MASCULINO", "10", "1001", "202409", Data(0) },
                new[] { "cpf", "nascimento", "cdGrauParentesco", "sexo", "idPlano", "cdAssociadoTitular", "mesAnoPrimeiroPagamento", "dataContratacao" }.Select(c => novo[c].ToString()));
        }

        [Theory]
        [InlineData("dataAdesao", "", "Por favor, Informe a data adesão!")]
        [InlineData("dataAdesao", "31/02/2024", "Data adesão invalida!")]
        [InlineData("nome", "", "Por favor, Informe o nome!")]
        [InlineData("parentesco", null, "Por favor, Informe o parentesco!")]
        [InlineData("sexo", null, "Por favor, Informe o sexo!")]
        [InlineData("nascimento", "", "Por favor, Informe a data de nascimento!")]
        [InlineData("nascimento", "2015-10-10", "Data de nascimento invalida!")]
        [InlineData("cpf", "12345678900", "Por favor, Informe o cpf!")] // CPF Invalido clears it first
        [InlineData("nomeMae", "", "Por favor, Informe o nome da mãe!")]
        [InlineData("proximoPagamento", "13/2024", "Por favor, Informe o próximo pagamento!")] // cleared on leaving the field
        [InlineData("cpf", "52998224725", "Não é possível realizar a inclusão do dependente.")] // the server refuses a CPF already in the contract
        public void J17_IncludeDependant_Checks_NothingStored(string campo, string valor, string mensagem)
        {
            using var s = new Sessao();
            // The dependant count must stay the same for every refusal, the server's included.
            var antes = Itens(s, "dependentes").Length;

            Assert.Contains($"-- alerta: Atenção --\n{mensagem}", Incluir(s, campo, valor));
            Assert.Equal(antes, Itens(s, "dependentes").Length);
        }

        [Theory]
        [InlineData("cpf", "12345678900", "CPF Invalido")]
        [InlineData("proximoPagamento", "13/2024", "Data do próximo pagamento invalida, por gentileza Informe o mês e ano do próximo pagamento no formato mm/aaaa .")]
        public void J17_IncludeDependant_FieldChecksOnLeaving_ClearTheField(string campo, string valor, string mensagem)
        {
            using var s = new Sessao();
            Abrir(s, "Usuários do Plano");

            // INCLUIR is tapped and the bad value typed; leaving the field raises the alert.
            var tela = s.Executar("tap INCLUIR", $"type {campo} {valor}");

            Assert.Contains($"-- alerta: Atenção --\n{mensagem}", tela);
            // The doubled braces make literal ones: for cpf the text is {cpf} _, the field
            // emptied.
            Assert.Contains($"{{{campo}}} _", tela);
        }

        [Fact]
        public void J17_IncludeDependant_RelationshipsFailToLoad_ToldAndTheFieldStaysEmpty()
        {
            using var s = new Sessao();
            Abrir(s, "Usuários do Plano");
            s.Executar("tap INCLUIR");
            // Sessions are cleared after the form opens, so only the relationship lookup fails.
            s.Servidor.Dados["sessoes"].AsObject().Clear();

            var tela = s.Executar("tap PARENTESCO");

            Assert.Contains("-- alerta: Erro --\nSessão expirada. Faça o login novamente.", tela);
            // After the alert the relationship field is still empty.
            Assert.Contains("{parentesco} _", s.Executar("answer OK"));
        }

        [Fact]
        public void J37_Coverage_PerDependant_ProceduresBySpecialty_AvailableOrInWaitingPeriod()
        {
            using var s = new Sessao();

            Assert.StartsWith("== PagDependentes: Cobertura ==", Abrir(s, "Cobertura"));
            var tela = s.Executar("tap JOÃO");
            // João's plan lists each specialty as Disponível or Em carência.
            Assert.Contains("PLANO: ODONTO ESSENCIAL\nESPECIALIDADES:\n- > Clínico Geral | Disponível\n- > Endodontia | Em carência\n- > Ortodontia | Disponível", tela);

            // The procedure in its waiting period shows the date it becomes available, thirty days
            // ahead.
            Assert.Contains($"- > Endodontia | Em carência | 85200042 - Tratamento endodôntico unirradicular {Data(30)}", s.Executar("tap Endodontia"));
            Assert.Contains("- > Clínico Geral | Disponível | 81000065 - Consulta odontológica inicial | Disponível", s.Executar("tap Clínico Geral"));
        }

        [Fact]
        public void J36_ServiceToken_GenerateShowsItWithItsQrCode_TheTimeRunsOut()
        {
            using var s = new Sessao();
            Abrir(s, "Token de Atendimento");

            Assert.Contains("Clique para gerar o token de atendimento:\n[ Gerar token ]", s.Executar("tap JOÃO"));
            var tela = s.Executar("tap Gerar token");
            // The token just generated is the last in the store and belongs to João, dependant 2.
            var token = Itens(s, "tokensAtendimento").Last();
            Assert.Equal(2, (int)token["idDependente"]);
            Assert.Contains($"Token gerado com sucesso!\nApresente este token no atendimento:\n{token["token"]}\nEste token expira em:", tela);
            // The QR code's image stream is copied and its first four bytes compared with the PNG
            // signature.
            var png = new MemoryStream();
            ((StreamImageSource)Modelo<TokenAtendimentoViewModel>().QRCode).Stream(CancellationToken.None).Result.CopyTo(png);
            Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, png.ToArray().Take(4));

            // After wait 60 about 29 minutes remain of a 30-minute validity; wait 1800 runs past
            // the end and the generate button returns.
            Assert.Matches("Este token expira em:\n00:(29:0\\d|28:5\\d)", s.Executar("wait 60")); // server seconds may tick between generating and fetching
            Assert.Contains("[ Gerar token ]", s.Executar("wait 1800"));
        }

        [Theory]
        [InlineData(10, "Este token expira em:\n00:(20:00|19:[45]\\d)")] // a slow machine takes some seconds to open the page
        [InlineData(31, "Clique para gerar o token de atendimento:\n\\[ Gerar token \\]")]
        public void J36_ServiceToken_OnOpening_ValidShownExpiredOffersANewOne(int minutos, string esperado)
        {
            using var s = new Sessao();
            // The seeded token's creation time is moved back by the row's minutes in the server's
            // text format: 10 minutes leaves about 20:00, while 31 is past the 30 and the page
            // offers a new token.
            Itens(s, "tokensAtendimento")[0]["dataCadastro"] = DateTime.Now.AddMinutes(-minutos).ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            Abrir(s, "Token de Atendimento");

            var tela = s.Executar("tap MARIA", "wait 1");

            Assert.Matches(esperado, tela);
            // The seeded token's code is shown only while it is still valid, that is under 30
            // minutes.
            Assert.Equal(minutos < 30, tela.Contains("482913"));
        }

        [Fact]
        public void J43_Pinss_ShowsTheMembersData_OpensEachPage()
        {
            using var s = new Sessao();
            Assert.StartsWith("== PagPinssMenu: PIN-SS ==", Abrir(s, "PIN-SS"));

            var tela = s.Executar("tap Informações");
            Assert.Contains("BENEFICIÁRIO\nMARIA APARECIDA SILVA\nCPF\n11144477735\nCARTEIRA\n0001001000011\nPLANO\nODONTO ESSENCIAL", tela);
            // The page shows the beneficiary and the titular's contract and company.
            Assert.Contains("TITULAR\nMARIA APARECIDA SILVA\nCONTRATO\n1001\nEMPRESA\nMETALÚRGICA PAULISTA LTDA", tela);

            Assert.StartsWith("== PagCobertura", s.Executar("back", "tap Cobertura"));
            // Utilização asks which list to open; Procedimentos Realizados opens the clinical
            // record.
            Assert.StartsWith("== PagFichaClinica", s.Executar("back", "tap Utilização", "answer Procedimentos Realizados"));
            Assert.StartsWith("== PagFaturas", s.Executar("back", "tap Pagamentos"));
            Assert.StartsWith("== PagChamados", s.Executar("back", "tap Solicitações"));
        }

        [Theory]
        [InlineData("PIN-SS")]
        [InlineData("Meus Dados")]
        public void J43_UnknownDependant_IsToldSo_BackToTheHomePage(string entrada)
        {
            using var s = new Sessao();
            s.Entrar(Maria, "maria123", "ODONTO ESSENCIAL");
            Dependente(s, 1)["cdAssociadoTitular"] = 0; // Maria's record left the contract

            // Both entries give the same alert, with an empty title.
            Assert.Contains("-- alerta:  --\nDependente nao encontrado.", s.Executar("menu", $"tap {entrada}"));
            // Dismissing the alert returns to home.
            Assert.StartsWith("== PagInicial", s.Executar("answer Ok"));
        }
    }
}
