/*
 * Tests the clinical record screens, where a titular picks a beneficiary and a filter switches
 * between pending and done procedures. A done procedure can then be rated from a star page. Ficha
 * logs in, checks that the beneficiary list is shown and opens one entry. Procedimento reads a
 * procedure back from the fake server by its codigoConsulta so tests can check the stored rating,
 * comment and attendance flag. Screen dates are relative to today, so Data builds the expected
 * text with day offsets. Some tests change BaseApp.configuracoes after login, and the next page
 * shown reads those values.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using IxvoZa.Planos.Associado;
using Xunit;

namespace Associado.Tests.Jobs
{
    /// <summary>Clinical record jobs: the pending and done procedures, and rating a done one.</summary>
    public class FichaClinicaTests
    {
        // Maria, titular, on the clinical record of the beneficiary named.
        private static string Ficha(Sessao s, string beneficiario)
        {
            s.Entrar("11144477735", "maria123", "ODONTO ESSENCIAL");
            // A dependant's row must be listed too, so the titular sees the family before
            // choosing. The returned text is the page opened for the chosen beneficiary.
            Assert.Contains("- NOME | JOÃO PEDRO SILVA |", s.Executar("menu", "tap Ficha Clínica"));
            return s.Executar("tap " + beneficiario);
        }

        /// <summary>
        /// Single throws unless exactly one procedure has the code, so each code named in these
        /// tests must be unique in the seed.
        /// </summary>
        private static JsonObject Procedimento(Sessao s, string codigo) =>
            s.Servidor.Dados["procedimentos"].AsArray().OfType<JsonObject>().Single(p => p["codigoConsulta"].ToString() == codigo);

        /// <summary>
        /// Formats today plus the given days as dd/MM/yyyy. InvariantCulture keeps the '/'
        /// separator whatever the machine's culture; for example, Data(-5) gives the date five days
        /// back.
        /// </summary>
        private static string Data(int dias) => DateTime.Today.AddDays(dias).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);

        [Fact]
        public void J33_ClinicalRecord_TitularPicksABeneficiary_TheFilterShowsPendingOrDone()
        {
            using var s = new Sessao();

            var tela = Ficha(s, "MARIA");
            // With both lists enabled, the page opens with the filter sheet already up and no list
            // yet.
            Assert.Contains("== PagFichaClinica: Ficha Clínica ==\nbarra: [ Filtrar ]\n-- opções: Filtrar por --\n[ Procedimentos Realizados ] [ Procedimentos Pendentes ]", tela);

            tela = s.Executar("answer Procedimentos Pendentes");
            Assert.Contains($"PROCEDIMENTOS PENDENTES\n- Tratamento endodôntico unirradicular | #85200042 Data: {Data(-5)} | Clínica: Clínica Sorriso Centro Dentista: Dr. Carlos Lima\n", tela);
            // Choosing pending procedures shows only that section.
            Assert.DoesNotContain("REALIZADOS", tela);

            tela = s.Executar("tap Filtrar", "answer Procedimentos Realizados");
            // Only the first done procedure carries an "[ Avaliar ]" button; the other row has
            // none.
            Assert.Contains($"PROCEDIMENTOS REALIZADOS\n- Restauração de resina composta | #85100196 Data: {Data(-15)} | Clínica: Clínica Sorriso Centro Dentista: Dr. Carlos Lima | [ Avaliar ]\n" +
                $"- Consulta odontológica inicial | #81000065 Data: {Data(-40)} | Clínica: Clínica Sorriso Centro Dentista: Dr. Carlos Lima\n", tela);
            Assert.DoesNotContain("PENDENTES", tela);
        }

        // Nothing to list (Maria has no procedures in plan 1002, or the settings show neither list); one list shown alone, with no filter.
        [Theory]
        [InlineData("ODONTO TOTAL", true, true, "Nenhuma informação para listagem.")]
        [InlineData("ODONTO ESSENCIAL", false, false, "Nenhuma informação para listagem.")]
        [InlineData("ODONTO ESSENCIAL", false, true, "PROCEDIMENTOS REALIZADOS\n- Restauração de resina composta")]
        [InlineData("ODONTO ESSENCIAL", true, false, "PROCEDIMENTOS PENDENTES\n- Tratamento endodôntico unirradicular")]
        public void J33_ClinicalRecord_WhatTheSettingsAndTheDataLeaveToShow(string plano, bool pendentes, bool realizados, string esperado)
        {
            using var s = new Sessao();
            s.Entrar("11144477735", "maria123", plano);
            // The settings are changed after login and before the page opens, so the page reads
            // these values when it is built.
            BaseApp.configuracoes.ConfigApp.ExibeProcedimentosPendentes = pendentes;
            BaseApp.configuracoes.ConfigApp.ExibeProcedimentosRealizados = realizados;

            var tela = s.Executar("menu", "tap Ficha Clínica", "tap MARIA");

            Assert.Contains(esperado, tela);
            // The filter button appears exactly when both lists are enabled; a single list is
            // shown alone.
            Assert.Equal(pendentes && realizados, tela.Contains("[ Filtrar ]"));
            // When there is nothing to show, answering the alert returns to the beneficiary list.
            if (esperado.StartsWith("Nenhuma"))
                Assert.StartsWith("== PagDependentes", s.Executar("answer Ok"));
        }

        [Fact]
        public void J34_RateAProcedure_StoredAsRated_ASecondRatingIsRefused()
        {
            using var s = new Sessao();
            Ficha(s, "MARIA");

            var tela = s.Executar("answer Procedimentos Realizados", "tap Avaliar");
            // The rating page names the dentist and the procedure, and all five stars start empty.
            Assert.Contains("== PagAvaliacao: Avaliação ==\nAvalie o atendimento do(a) Dr(a). Dr. Carlos Lima executante do procedimento:\nRestauração de resina composta\n> <star.png> estrela 1", tela);
            tela = s.Executar("tap estrela 4", "type Comentário Muito bom", "tap Avaliar");
            // Tapping star 4 fills stars one to four and leaves star five empty.
            Assert.Contains("> <star_filled.png> estrela 4\n> <star.png> estrela 5", tela);
            Assert.Contains("Obrigado por avaliar o seu procedimento.", tela);
            Assert.StartsWith("== PagFichaClinica", s.Executar("answer Ok"));

            var consulta = Procedimento(s, "90002");
            // A rating also stores the comment and marks the procedure as attended, so foiAtendido
            // becomes 1.
            Assert.Equal((4, "Muito bom", 1), ((int)consulta["avaliacao"], consulta["comentarioAvaliacao"].ToString(), (int)consulta["foiAtendido"]));

            // A second rating of the same procedure is refused with an alert, and the stored value
            // stays at 4.
            Assert.Contains("-- alerta: Atenção --\nConsulta já avaliada.\n", s.Executar("tap Avaliar", "tap estrela 5", "tap Avaliar"));
            Assert.Equal(4, (int)Procedimento(s, "90002")["avaliacao"]);
        }

        [Fact]
        public void J34_Rating_ALowOneNeedsAComment_NotAttendedAsksFirst()
        {
            using var s = new Sessao();
            Ficha(s, "JOÃO");
            s.Executar("answer Procedimentos Realizados", "tap Avaliar");

            // A two-star rating without a comment is refused, so the stored rating stays 0.
            Assert.Contains("-- alerta: Avaliação --\nPor favor comente sua avaliação.\n", s.Executar("tap estrela 2", "tap Avaliar"));
            Assert.Equal(0, (int)Procedimento(s, "90004")["avaliacao"]);

            // A new rating page starts with no star, so "Não fui atendido" is enabled.
            var tela = s.Executar("answer Ok", "back", "tap Avaliar", "tap Não fui atendido");
            // "Não fui atendido" asks for confirmation before anything is stored.
            Assert.Contains("-- alerta: Avaliação --\nVocê tem certeza que não foi atendido?\n[ Sim ] [ Não ]", tela);
            s.Executar("answer Não");
            // Answering "Não" leaves foiAtendido unset, so the node is null.
            Assert.Null(Procedimento(s, "90004")["foiAtendido"]);
            Assert.Contains("Obrigado por avaliar o seu procedimento.", s.Executar("tap Não fui atendido", "answer Sim"));
            // Confirming with "Sim" stores foiAtendido as 0 and shows the same thanks as a rating.
            Assert.Equal(0, (int)Procedimento(s, "90004")["foiAtendido"]);
        }
    }
}
