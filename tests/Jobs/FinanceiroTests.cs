/*
 * Tests the invoice area: the open and paid invoice lists, the boleto and Pix codes, and paying
 * with a card. It also covers cards saved on the phone in BaseApp.DadosCartao and the recurring
 * card kept encrypted on the server's contract. Tests reach the Financeiro page through Financeiro
 * and open an invoice with AbrirFatura. Card forms are filled with Preencher from the Cartao
 * dictionaries. Results are then checked in the fake server's JSON, read through Fatura and
 * Contrato or the payments and emails arrays, or in the phone store. Some tests seed a saved card
 * with CartaoNoAparelho before login, or change BaseApp.configuracoes or Preferences partway
 * through.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Associado.DorvoVio.Droid;
using Celular;
using IxvoZa.Core;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;
using Xamarin.Essentials;
using Xunit;

namespace Associado.Tests.Jobs
{
    /// <summary>Invoice jobs: invoice lists, boleto, Pix, card payment, cards saved on the phone, recurring card.</summary>
    public class FinanceiroTests
    {
        private const string Maria = "11144477735", Essencial = "ODONTO ESSENCIAL", Total = "ODONTO TOTAL";

        // Maria, on the plan given, at the Financeiro page (PagFaturasSelecionaMenu).
        private static string Financeiro(Sessao s, string plano = Essencial)
        {
            s.Entrar(Maria, "maria123", plano);
            return s.Executar("menu", "tap Financeiro");
        }

        /// <summary>
        /// Opens the open-invoices section and taps an invoice by its number, returning the
        /// payment-choice screen or whatever panel the invoice leads to.
        /// </summary>
        private static string AbrirFatura(Sessao s, string nossoNumero) => s.Executar("tap Faturas", "tap Faturas Abertas", "tap " + nossoNumero);

        /// <summary>
        /// First returns the first invoice with the id and throws only when none has it.
        /// </summary>
        private static JsonObject Fatura(Sessao s, int id) => s.Servidor.Dados["faturas"].AsArray().OfType<JsonObject>().First(f => (int)f["id"] == id);

        private static JsonObject Contrato(Sessao s, int id) => s.Servidor.Dados["associados"].AsArray().OfType<JsonObject>().First(a => (int)a["id"] == id);

        /// <summary>
        /// The recurring card's fields are stored as encrypted strings. DesencriptarInterno turns
        /// one back into plain text so it can be compared with what was typed.
        /// </summary>
        private static string Decifrado(JsonNode campo) => Criptografia.DesencriptarInterno(campo.ToString());

        // Runs commands on a screen of its own (the app started again), failing on an error line.
        private static string Executar(Tela tela, params string[] comandos)
        {
            // Starts from the screen's current text, so a call with no commands still returns the
            // screen.
            string texto = tela.Mostrar();
            foreach (var comando in comandos)
            {
                texto = tela.Executar(comando);
                // The added leading newline lets an error line at the very start match "\n! " too.
                // An error after any command fails the test right there.
                Assert.DoesNotContain("\n! ", "\n" + texto);
            }
            return texto;
        }

        // Types each field's value (an empty one left untouched) and taps the form's button.
        private static string Preencher(Sessao s, Dictionary<string, string> campos, string botao) =>
            s.Executar(campos.Where(c => c.Value != "").Select(c => $"type {c.Key} {c.Value}").Append("tap " + botao).ToArray());

        /// <summary>
        /// The defaults make a valid saved-card form. A test replaces one entry to trip a single
        /// check, and the expiry is typed as MMYY digits.
        /// </summary>
        private static Dictionary<string, string> Cartao(string numero = "4111111111111111", string nome = "Maria A Silva", string validade = "1230", string cvv = "123") =>
            new() { ["Número impresso no cartão"] = numero, ["Nome impresso no cartão"] = nome, ["MM/AA"] = validade, ["CVV"] = cvv };

        /// <summary>
        /// The keys are the recurring form's own labels: upper case, with "CÓDIGO DE SEGURANÇA" in
        /// place of "CVV".
        /// </summary>
        private static Dictionary<string, string> CartaoRecorrente() =>
            new() { ["NÚMERO DO CARTÃO"] = "5555555555554444", ["NOME IMPRESSO NO CARTÃO"] = "Maria A Silva", ["MM/AA"] = "0931", ["CÓDIGO DE SEGURANÇA"] = "987" };

        /// <summary>
        /// Replaces the phone's saved cards with a single card. It is called before login, so the
        /// pages that list cards start with it.
        /// </summary>
        private static void CartaoNoAparelho(string numero, string nome = "MARIA A SILVA") =>
            BaseApp.DadosCartao = new List<PagamentoCartaoCredito>
            {
                new() { cartao = new CartaoDeCredito { Numero = numero, Nome = nome, ExpiracaoMes = "12", ExpiracaoAno = "30", CodigoSeguranca = "123" } }
            };

        [Fact]
        public void J27_Invoices_OpenAndPaidLists_APaidOneSaysItIsPaid()
        {
            using var s = new Sessao();
            Financeiro(s);

            var tela = s.Executar("tap Faturas", "tap Faturas Abertas", "tap Faturas Pagas");

            // This is where the paid section begins: open invoices must appear before it and paid
            // ones after it.
            var pagas = tela.IndexOf("> Faturas Pagas");
            Assert.StartsWith("== PagFaturas", tela);
            // Giving InRange a lower bound of 0 also demands that the invoice is present, since
            // IndexOf returns -1 when the text is missing.
            Assert.InRange(tela.IndexOf("| 00010010001 |"), 0, pagas);
            Assert.InRange(tela.IndexOf("| 00010010002 |"), 0, pagas);
            Assert.True(tela.IndexOf("| 00010009003 | TIPO DE PAGAMENTO | Boleto | TIPO DE PARCELA | Mensalidade | RECEBIMENTO | PAGO") > pagas);
            // This invoice number must appear in neither list.
            Assert.DoesNotContain("00010020001", tela);
            tela = s.Executar("tap 00010009003");
            // A paid invoice opens only an alert and no payment choice.
            Assert.Contains("-- alerta: Atenção --\nA fatura selecionada já foi paga", tela);
        }

        [Fact]
        public void J28_OpenInvoice_PaymentChoice_BoletoLineCopiedAndEmailed()
        {
            using var s = new Sessao();
            Financeiro(s);
            // The expected line is read from the seed before the invoice is opened.
            var linha = Fatura(s, 3001)["linhaDigitavel"].ToString();

            var tela = AbrirFatura(s, "00010010001");
            Assert.Contains("R$ 89,90", tela);
            Assert.Contains("Selecione a forma de pagamento:\n> BOLETO\n> PIX COPIA E COLA\n> CARTÃO DE CRÉDITO", tela);
            tela = s.Executar("tap BOLETO", "tap Copiar");
            Assert.Contains("== PagFaturaBoleto: Boleto ==", tela);
            // The copy button's label changes to confirm the copy.
            Assert.Contains(linha + "\n[ ✔ Código copiado ]", tela);
            // The test screen logs each clipboard write, and the last action must be this one.
            Assert.Equal("[área de transferência] " + linha, s.Tela.Acoes.Last());
            tela = s.Executar("tap Enviar por email");
            Assert.Contains("-- alerta: Linha Digitável --\nA linha digitável foi enviada para maria.silva@exemplo.com.br.", tela);
            // Single asserts that exactly one email was stored, sent to the member's registered
            // address with the line as its text.
            var email = s.Servidor.Dados["emails"].AsArray().Single();
            Assert.Equal(linha, email["texto"].ToString());
            Assert.Equal("maria.silva@exemplo.com.br", email["para"].ToString());
        }

        [Fact]
        public void J29_Pix_CopyAndPasteCodeCopied()
        {
            using var s = new Sessao();
            Financeiro(s);
            var codigo = Fatura(s, 3001)["pixCopiaECola"].ToString();

            AbrirFatura(s, "00010010001");
            var tela = s.Executar("tap PIX COPIA E COLA", "tap Copiar");

            Assert.Contains("== PagFaturaPix: Pix Copia e Cola ==", tela);
            Assert.Contains(codigo + "\n[ ✔ Código copiado ]", tela);
            Assert.Equal("[área de transferência] " + codigo, s.Tela.Acoes.Last());
        }

        [Fact]
        public void J30_PayByCard_AddACardAndPay_TheServerRecordsThePayment()
        {
            using var s = new Sessao();
            Financeiro(s);
            AbrirFatura(s, "00010010001");

            // The card payment page starts with no saved card, so one is added through the form
            // first.
            var tela = s.Executar("tap CARTÃO DE CRÉDITO", "tap Adicionar Cartão");
            tela = Preencher(s, Cartao(), "Adicionar");
            Assert.Contains("-- alerta: Sucesso --\nO cartão foi adicionado !", tela);
            tela = s.Executar("answer Ok");
            Assert.StartsWith("== PagPagamentoCartao", tela);
            // The card is listed with the name upper-cased, the brand looked up from the number
            // and only the last four digits shown.
            Assert.Contains("- MARIA A SILVA | Visa ************1111 | [ <pagamento> ] | PAGAR", tela);
            Assert.Contains("Deseja utilizar este cartão de crédito para pagamento da fatura?", s.Executar("tap pagamento"));
            tela = s.Executar("answer Sim");
            Assert.Contains("-- alerta: Sucesso --\nPagamento efetuado com sucesso.", tela);
            tela = s.Executar("answer Ok");

            Assert.StartsWith("== PagFaturas", tela);
            // Paying marks the invoice PAGO and stores exactly one payment with the invoice id,
            // the amount and the card's last four digits.
            Assert.Equal("PAGO", Fatura(s, 3001)["tipoRecebimento"].ToString());
            var pagamento = s.Servidor.Dados["pagamentos"].AsArray().Single();
            Assert.Equal(3001, (int)pagamento["idFatura"]);
            Assert.Equal(89.9, (double)pagamento["valor"]);
            Assert.Equal("1111", pagamento["final"].ToString());
        }

        [Fact]
        public void J31_SavedCards_AddEditAndRemove_KeptOnThePhoneAcrossARestart()
        {
            using var s = new Sessao();
            Financeiro(s);
            s.Executar("tap Cartões", "tap Adicionar Cartão");
            // The scan answer gives number, name and expiry separated by semicolons. The CVV is
            // typed separately before adding.
            s.Executar("tap Digitalizar Cartão", "answer 5555 5555 5555 4444; Maria A Silva; 11/30", "type CVV 123", "tap Adicionar");
            var tela = s.Executar("answer Ok");
            // Scanned as if typed: the brand was looked up from the number.
            Assert.Equal("Mastercard", BaseApp.DadosCartao.Single().cartao.Bandeira);
            Assert.Contains("- MARIA A SILVA | ************4444 | [ <outline_edit_black_24> ] | EDITAR | [ <trash> ] | EXCLUIR", tela);

            tela = s.Executar("tap outline_edit_black_24");
            Assert.StartsWith("== PagEditarCartaoUsuario", tela);
            // The edit form shows the expiry under the MM/AAAA label.
            Assert.Contains("{MM/AAAA} 11/30", tela);
            // Typing 0429 sets month 04 and year 29, which is checked again after the restart.
            tela = s.Executar("type MM/AAAA 0429", "tap Alterar");
            Assert.Contains("-- alerta: Sucesso --\nO cartão foi alterado !", tela);
            s.Executar("answer Ok");

            // The app started again on the same phone storage.
            var outra = MainActivity.Iniciar();
            // The local Executar is used here because the second app has its own screen. That
            // screen must log in and navigate again, and any error line fails the test.
            tela = Executar(outra, $"type txtLogin {Maria}", "type txtSenha maria123", "tap Acessar", "answer " + Essencial, "menu", "tap Financeiro", "tap Cartões");
            Assert.Contains("- MARIA A SILVA | ************4444", tela);
            // The card read back after the second login carries the edited expiry and the original
            // number and CVV.
            var cartao = BaseApp.DadosCartao.Single().cartao;
            Assert.Equal(("5555555555554444", "04", "29", "123"), (cartao.Numero, cartao.ExpiracaoMes, cartao.ExpiracaoAno, cartao.CodigoSeguranca));
            tela = Executar(outra, "tap trash", "answer Sim");
            Assert.DoesNotContain("4444", tela);
            // Removing with "Sim" empties the phone store as well as the list.
            Assert.Empty(BaseApp.DadosCartao);
        }

        [Fact]
        public void J32_RecurringCard_ShownDecrypted_EditedAndStoredEncrypted()
        {
            using var s = new Sessao();
            Financeiro(s);

            var tela = s.Executar("tap Cartões", "tap RECORRENTE");
            // The recurring tab shows the stored card decrypted, with the number masked to its
            // last four digits.
            Assert.Contains("MARIA A SILVA\nNÚMERO DO CARTÃO:\n************1111\n[ <outline_edit_black_24> ]\nEDITAR", tela);
            tela = s.Executar("tap outline_edit_black_24");
            Assert.StartsWith("== PagEditarCartaoRecorrenteUsuario", tela);
            // The edit form masks the number in groups of four and shows the holder's CPF with
            // punctuation.
            Assert.Contains("{OBROVANEntryNumero} **** **** **** 1111", tela);
            Assert.Contains("{CPF DO TITULAR} 111.444.777-35", tela);
            tela = s.Executar("type OBROVANEntryNumero 5555555555554444", "type CÓDIGO DE SEGURANÇA 456", "tap Alterar");
            Assert.Contains("Cartão recorrente alterado com sucesso.", tela);
            tela = s.Executar("answer Ok");

            Assert.Contains("MARIA A SILVA\nNÚMERO DO CARTÃO:\n************4444", tela);
            var guardado = Contrato(s, 1001)["cartaoRecorrente"];
            // Spaces are removed before comparing. The stored number must differ from the plain
            // one yet decrypt to it.
            Assert.NotEqual("5555555555554444", guardado["Numero"].ToString().Replace(" ", ""));
            Assert.Equal("5555555555554444", Decifrado(guardado["Numero"]).Replace(" ", ""));
            Assert.Equal(("MARIA A SILVA", "456", "11144477735"), (Decifrado(guardado["Nome"]), Decifrado(guardado["CodigoSeguranca"]), Decifrado(guardado["CpfTitular"])));
            // The brand is stored in plain text and looked up from the new number.
            Assert.Equal("Mastercard", guardado["Bandeira"].ToString());
        }

        [Fact]
        public void Invoices_NoInvoices_ToldAndBackToTheMenu()
        {
            using var s = new Sessao();
            // The invoice array is emptied before login, so the list has nothing to load.
            s.Servidor.Dados["faturas"] = new JsonArray();
            Financeiro(s);

            var tela = s.Executar("tap Faturas");
            Assert.Contains("Nenhuma informação para listagem", tela);
            Assert.StartsWith("== PagFaturasSelecionaMenu", s.Executar("answer Ok"));
        }

        [Fact]
        public void Invoices_PaidSectionHiddenWhenTheAppSettingIsOff()
        {
            using var s = new Sessao();
            Financeiro(s);
            // The setting is changed after reaching Financeiro and before tapping Faturas, so the
            // invoice page reads the new value.
            BaseApp.configuracoes.ConfigApp.ExibirParcelasPagas = false;

            var tela = s.Executar("tap Faturas");

            Assert.Contains("> Faturas Abertas", tela);
            Assert.DoesNotContain("Faturas Pagas", tela);
        }

        [Theory]
        [InlineData("00010010002", true)]  // the invoice offers no Pix
        [InlineData("00010010001", false)] // the app shows no Pix
        public void Invoice_WithoutPix_OpensTheBoletoPanelWithTheCardButton(string nossoNumero, bool exibePix)
        {
            using var s = new Sessao();
            Financeiro(s);
            // Set before the invoice opens, so the payment choice is built with this value.
            BaseApp.configuracoes.ConfigApp.ExibePix = exibePix;

            var tela = AbrirFatura(s, nossoNumero);

            // Without Pix there is no payment choice. The boleto panel opens directly, with its
            // own button for card payment.
            Assert.DoesNotContain("PIX", tela);
            Assert.Contains("Utilize o código de barras abaixo para realizar o pagamento", tela);
            Assert.Contains("[ Pagar com cartão de crédito ]", tela);
            Assert.StartsWith("== PagPagamentoCartao", s.Executar("tap Pagar com cartão de crédito"));
        }

        [Fact]
        public void Boleto_LineRefusedByTheServer_CopyAndEmailSayTheCodeIsInvalid()
        {
            using var s = new Sessao();
            Financeiro(s);
            s.Executar("tap Faturas", "tap Faturas Abertas");
            // The invoice is marked paid on the server after the list has loaded, so the app still
            // opens it and then learns from the server that it is paid.
            Fatura(s, 3002)["tipoRecebimento"] = "PAGO";

            var tela = s.Executar("tap 00010010002");
            Assert.Contains("Esta fatura já foi paga.", tela);
            s.Executar("answer OK");
            // With no valid line for a paid invoice, both copy and email answer "Código inválido."
            Assert.Contains("-- alerta: Erro --\nCódigo inválido.", s.Executar("tap Copiar"));
            s.Executar("answer OK");
            Assert.Contains("-- alerta: Erro --\nCódigo inválido.", s.Executar("tap Enviar por email"));
        }

        [Fact]
        public void Boleto_MemberWithoutEmail_ShowsTheServersMessage()
        {
            using var s = new Sessao();
            // Deactivating every contact with tteSequencial 50 makes the server answer that no
            // email is registered.
            foreach (var c in s.Servidor.Dados["contatos"].AsArray().OfType<JsonObject>().Where(c => (int)c["tteSequencial"] == 50))
                c["Ativo"] = false;
            Financeiro(s);
            AbrirFatura(s, "00010010002");

            var tela = s.Executar("tap Enviar por email");

            Assert.Contains("-- alerta: Erro --\nNão há e-mail cadastrado. Atualize seus contatos.", tela);
            // No emails array is created when sending is refused.
            Assert.Null(s.Servidor.Dados["emails"]);
        }

        [Fact]
        public void PayByCard_NumberWithoutBrand_MarkedInvalid_TheServerRefusesThePayment()
        {
            using var s = new Sessao();
            Financeiro(s);
            AbrirFatura(s, "00010010001");

            var tela = s.Executar("tap CARTÃO DE CRÉDITO", "tap Adicionar Cartão", "type Número impresso no cartão 1234567890123");
            // The number field groups digits in fours as typed and flags a number whose brand
            // cannot be found.
            Assert.Contains("{Número impresso no cartão} 1234 5678 9012 3\nCartão inválido\n", tela);
            // The form still adds the card; the refusal only comes from the server when paying.
            Preencher(s, Cartao("1234567890123"), "Adicionar");
            s.Executar("answer Ok", "tap pagamento");
            tela = s.Executar("answer Sim");

            Assert.Contains("Erro ao processar o pagamento.", tela);
            // A refused payment leaves the invoice ABERTO and creates no payments array.
            Assert.Equal("ABERTO", Fatura(s, 3001)["tipoRecebimento"].ToString());
            Assert.Null(s.Servidor.Dados["pagamentos"]);
        }

        [Theory]
        [InlineData("Não", true)]
        [InlineData("Sim", false)]
        public void PayByCard_RemoveACard_AsksFirst(string resposta, bool fica)
        {
            using var s = new Sessao();
            CartaoNoAparelho("4111111111111111");
            Financeiro(s);
            AbrirFatura(s, "00010010001");

            var tela = s.Executar("tap CARTÃO DE CRÉDITO", "tap trash");
            Assert.Contains("Deseja realmente remover o cartão de crédito?", tela);
            tela = s.Executar("answer " + resposta);

            // "Não" keeps the card both on screen and in the phone store; "Sim" removes it from
            // both.
            Assert.Equal(fica, tela.Contains("************1111"));
            Assert.Equal(fica, BaseApp.DadosCartao.Count == 1);
        }

        [Theory]
        [InlineData("servidor")]
        [InlineData("app")]
        public void SavedCards_RecurringTabOnlyWhenTheAppAndTheServerAllowIt(string quemNega)
        {
            using var s = new Sessao();
            // Either the contract flag on the server or the app setting hides the recurring tab.
            // The server flag is set before login; the app setting is changed after reaching
            // Financeiro.
            if (quemNega == "servidor")
                Contrato(s, 1001)["alteraCartaoRecorrente"] = false;
            Financeiro(s);
            if (quemNega == "app")
                BaseApp.configuracoes.ConfigApp.AlteraCartaoRecorrente = false;

            var tela = s.Executar("tap Cartões");

            Assert.DoesNotContain("RECORRENTE", tela);
            // The saved-cards part stays usable and still offers to add a card.
            Assert.Contains("[ Adicionar Cartão ]", tela);
        }

        [Theory]
        [InlineData("SALVOS NO DISPOSITIVO", "Adicionar Cartão", "Número impresso no cartão")]
        [InlineData("SALVOS NO DISPOSITIVO", "outline_edit_black_24", "NÚMERO DO CARTÃO")]
        [InlineData("RECORRENTE", "Adicionar Cartão", "NÚMERO DO CARTÃO")]
        [InlineData("RECORRENTE", "outline_edit_black_24", "OBROVANEntryNumero")]
        public void CardForms_TheBrandLookupFails_TheErrorIsShown(string aba, string botao, string campo)
        {
            using var s = new Sessao();
            CartaoNoAparelho("4111111111111111");
            // Only the plan with no recurring card offers to add one.
            Financeiro(s, aba == "RECORRENTE" && botao == "Adicionar Cartão" ? Total : Essencial);
            s.Executar("tap Cartões", "tap " + aba, "tap " + botao);
            // The connection lost: the app's address now leads nowhere.
            Preferences.Set("webApi", "http://127.0.0.1:1");

            // Typing a full number starts the brand lookup, which can no longer reach the server
            // and ends in an error alert.
            var tela = s.Executar($"type {campo} 5555555555554444");

            Assert.Contains("-- alerta: Erro --\n", tela);
        }

        [Theory]
        [InlineData("cadastro", "Nome impresso no cartão", "", "Por favor, preencha o nome impresso do cartão")]
        [InlineData("cadastro", "Número impresso no cartão", "", "Por favor, preencha o número do cartão")]
        [InlineData("cadastro", "MM/AA", "12", "Por favor, preencha o mês e ano de vencimento do cartão no formato MM/AA")]
        [InlineData("cadastro", "CVV", "", "Por favor, preencha o código do cartão")]
        [InlineData("edicao", "NOME IMPRESSO NO CARTÃO", "", "Por favor, preencha o nome impresso do cartão")]
        [InlineData("edicao", "NÚMERO DO CARTÃO", "", "Por favor, preencha o número do cartão")]
        [InlineData("edicao", "MM/AAAA", "1", "Por favor, preencha o mês e ano de vencimento do cartão no formato MM/AA")]
        [InlineData("edicao", "CÓDIGO DE SEGURANÇA", "", "Por favor, preencha o código do cartão")]
        [InlineData("recorrente", "NÚMERO DO CARTÃO", "41111", "Por gentileza, preencha o número do cartão corretamente.")]
        [InlineData("recorrente", "NOME IMPRESSO NO CARTÃO", "", "Por gentileza, preencha o nome impresso no cartão.")]
        [InlineData("recorrente", "MM/AA", "09", "Por gentileza, preencha o mês e ano de vencimento do cartão no formato MM/AA.")]
        [InlineData("recorrente", "CÓDIGO DE SEGURANÇA", "", "Por gentileza, preencha o CVV do cartão.")]
        [InlineData("recorrente", "NÚMERO DO CARTÃO", "9999999999999", "Cartão inválido.")]
        [InlineData("recorrente", "CPF DO TITULAR", "52998224725", "Cartão recorrente alterado com sucesso.")]
        [InlineData("edicaoRecorrente", "OBROVANEntryNumero", "4111", "Por favor, preencha o número do cartão corretamente.")]
        [InlineData("edicaoRecorrente", "NOME IMPRESSO NO CARTÃO", "", "Por favor, preencha o nome impresso no cartão.")]
        [InlineData("edicaoRecorrente", "MM/AA", "1", "Por favor, preencha o mês e ano de vencimento do cartão no formato MM/AA")]
        public void CardForms_EachCheckAndTheServersAnswer(string formulario, string campo, string valor, string mensagem)
        {
            using var s = new Sessao();
            if (formulario == "edicao")
                CartaoNoAparelho("4111111111111111");
            Financeiro(s, formulario == "recorrente" ? Total : Essencial);
            s.Executar("tap Cartões");

            string tela;
            // Add forms are filled from a complete dictionary with one field replaced. Edit forms
            // already hold the card's values, so only the field under test is typed.
            if (formulario == "cadastro" || formulario == "recorrente")
            {
                var campos = formulario == "cadastro" ? Cartao() : CartaoRecorrente();
                // An empty value here is skipped by Preencher, leaving that field blank.
                campos[campo] = valor;
                s.Executar(formulario == "cadastro" ? "tap SALVOS NO DISPOSITIVO" : "tap RECORRENTE", "tap Adicionar Cartão");
                // The recurring form's add button is labelled in upper case.
                tela = Preencher(s, campos, formulario == "cadastro" ? "Adicionar" : "ADICIONAR");
            }
            else
            {
                s.Executar(formulario == "edicao" ? "tap SALVOS NO DISPOSITIVO" : "tap RECORRENTE", "tap outline_edit_black_24");
                tela = s.Executar($"type {campo} {valor}", "tap Alterar");
            }

            // The newlines on both sides require the message to be a whole line of the screen.
            Assert.Contains("\n" + mensagem + "\n", tela);
            // The recurring add form runs on contract 1002. That contract must hold a recurring
            // card exactly when the success message was shown.
            var recorrente = Contrato(s, 1002)["cartaoRecorrente"];
            Assert.Equal(mensagem.StartsWith("Cartão recorrente"), recorrente != null);
            if (recorrente != null)
                Assert.Equal(("5555555555554444", "0931", "52998224725"), (Decifrado(recorrente["Numero"]), Decifrado(recorrente["Validade"]), Decifrado(recorrente["CpfTitular"])));
        }
    }
}
