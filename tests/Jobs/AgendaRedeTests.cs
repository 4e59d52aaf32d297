/*
 * Covers booking, listing, confirming and cancelling appointments and the provider network search,
 * logged in as Maria. All but one test use her ODONTO ESSENCIAL plan. The expected dates are built
 * from today with Dia, so the assertions expect seeded slots and waiting periods a fixed number of
 * days from the day the test runs. Horario reads a slot record from the server store, so a test
 * can check who holds a slot after booking or cancelling. One test even hands a slot to someone
 * else between choosing and confirming, to force the server's refusal.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Associado.Tests.Jobs
{
    /// <summary>Appointments (J18–J20) and the provider network search (J21).</summary>
    public class AgendaRedeTests
    {
        /// <summary>
        /// Date a given number of days from today, as day/month/year text like the screens show; a
        /// negative count goes back, so Dia(-1) is yesterday.
        /// </summary>
        private static string Dia(int dias) => DateTime.Today.AddDays(dias).ToString("dd/MM/yyyy");

        /// <summary>
        /// First throws when no slot has the id, so a wrong id fails loudly.
        /// </summary>
        private static JsonObject Horario(Sessao s, int id) =>
            s.Servidor.Dados["horarios"].AsArray().OfType<JsonObject>().First(h => (int)h["id"] == id);

        /// <summary>Maria's first plan, the booking page of one of her family, and the filters of "Outros locais".</summary>
        private static Sessao FiltrosOutrosLocais(string dependente)
        {
            // Returned undisposed: the caller's using statement disposes it.
            var s = new Sessao();
            s.Entrar("11144477735", "maria123", "ODONTO ESSENCIAL");
            // Menu, Agendamento, the chosen family member, the booking button, then Outros locais,
            // the answer that lets the filters pick any state and city.
            s.Executar("menu", "tap Agendamento", $"tap {dependente}", "tap MARQUE SUA CONSULTA AQUI", "answer Outros locais");
            return s;
        }

        [Fact]
        public void J18_Agendar_AnaMarcaUmHorarioLivreQueFicaListado()
        {
            using var s = FiltrosOutrosLocais("ANA SOUZA");
            // Typing clín in the search bar narrows the specialty list before Clínico Geral is
            // tapped.
            var tela = s.Executar("tap Especialidade", "type SearchBar clín", "tap Clínico Geral", "tap Selecione o estado", "tap SP",
                "tap Selecione a cidade", "tap São Paulo", "tap Procurar");
            // Result rows list clinic, dentist and the date of the first free slot, here two days
            // ahead.
            Assert.Contains($"- CLÍNICA | Clínica Sorriso Centro | DENTISTA | Dr. Carlos Lima | DATA | {Dia(2)} |", tela);
            Assert.Contains("OdontoVida Pinheiros", tela);

            tela = s.Executar("tap Clínica Sorriso Centro", "tap 10:30", "tap Confirmar");
            Assert.Contains("Confirmar nova consulta para o horário selecionado ?", tela);
            tela = s.Executar("answer Confirmar");
            // The confirmation repeats the slot's date and time.
            Assert.Contains($"Consulta marcada para {Dia(2)} às 10:30.", tela);

            tela = s.Executar("answer OK", "tap ANA SOUZA");
            // Back on Ana's page the booked slot is listed with its protocol.
            Assert.Contains($"DATA | {Dia(2)} 10:30 | PROTOCOLO DA MARCAÇÃO", tela);
            // Slot 7002 now holds Ana, dependant id 3, with the specialty chosen in the filters.
            Assert.Equal(3, (int)Horario(s, 7002)["idDependente"]);
            Assert.Equal(1, (int)Horario(s, 7002)["especialidadeId"]);
        }

        [Fact]
        public void J19_HorariosMarcados_MariaAbreOMapaEDesmarca()
        {
            using var s = new Sessao();
            s.Entrar("11144477735", "maria123", "ODONTO ESSENCIAL");
            // Maria's seeded appointment, slot 7008, is twelve days ahead at 16:00.
            var tela = s.Executar("menu", "tap Agendamento", "tap MARIA APARECIDA");
            Assert.Contains($"- CLÍNICA | Clínica Sorriso Centro - Rua Boa Vista, 100 - Centro | DENTISTA | Dr. Carlos Lima | DATA | {Dia(12)} 16:00", tela);

            // The map link is a geo URI built from the address, with spaces and the comma joined
            // by plus signs.
            Assert.Contains("[abrir] geo:0,0?q=Rua+Boa+Vista,+100+Centro", s.Executar("tap MAPA"));
            Assert.Contains("Deseja desmarcar a consulta?", s.Executar("tap DESMARCAR"));
            Assert.Contains("Consulta desmarcada com sucesso.", s.Executar("answer Sim"));
            Assert.Contains("Nenhuma consulta marcada", s.Executar("answer OK"));
            // Cancelling frees slot 7008: its holder becomes null in the store.
            Assert.Null(Horario(s, 7008)["idDependente"]);
        }

        [Fact]
        public void J20_Confirmar_MariaConfirmaAConsultaMarcada()
        {
            using var s = new Sessao();
            s.Entrar("11144477735", "maria123", "ODONTO ESSENCIAL");
            var tela = s.Executar("menu", "tap Agendamento", "tap MARIA APARECIDA", "tap CONFIRMAR");
            Assert.Contains("Consulta confirmada.", tela);
            // Dismissing the alert shows the appointment again, now with its protocol number.
            Assert.Contains("PROTOCOLO DA MARCAÇÃO | 202400017008", s.Executar("answer OK"));
            // Confirming sets the slot's confirmado flag.
            Assert.True((bool)Horario(s, 7008)["confirmado"]);
        }

        [Fact]
        public void J21_RedeAtendimento_BuscaPorDentistaAteOsDetalhesDaClinica()
        {
            using var s = new Sessao();
            s.Entrar("11144477735", "maria123", "ODONTO ESSENCIAL");
            // Text typed in the DENTISTA field filters providers by dentist name; only the clinic
            // with Dr. Carlos Lima is listed.
            var tela = s.Executar("menu", "tap Rede de Atendimento", "type DENTISTA carlos", "tap Buscar");
            Assert.Contains("- NOME | Clínica Sorriso Centro | ENDEREÇO | Rua Boa Vista, 100 | BAIRRO | Centro | CEP | 01014000 | MUNICÍPIO | São Paulo | UF | SP | TELEFONE(S) | (11) 3333-4444, (11) 98888-7777", tela);
            Assert.DoesNotContain("OdontoVida", tela);

            tela = s.Executar("tap Clínica Sorriso Centro");
            Assert.Contains("== RedeAtendimentoDetalhesPage", tela);
            Assert.Contains("12345678000195", tela);
            Assert.Contains("Clínico Geral, Endodontia, Ortodontia", tela);
            // Dentistas and Produtos Atendidos are tabs of the details page, with back in between.
            Assert.Contains("- NOME | Dra. Beatriz Rocha | ESPECIALIDADES | Ortodontia", s.Executar("tap Dentistas"));
            Assert.Contains("- NOME | ODONTO TOTAL | TIPO DE CONTRATO | Coletivo empresarial | REGISTRO | 20 | SITUAÇÃO | ATIVO", s.Executar("back", "tap Produtos Atendidos"));

            s.Executar("back", "tap 3333-4444");
            // Tapping a number offers the clinic's numbers; the answer picked is the one handed to
            // the dialer.
            Assert.Contains("[discador] 11 98888-7777", s.Executar("answer 11 98888-7777"));
            Assert.Contains("[abrir] geo:0,0?q=Rua+Boa+Vista,+100+Centro+São+Paulo+SP", s.Executar("tap Localização"));
            Assert.Contains("[compartilhar] Clínica Sorriso Centro", s.Executar("tap Compartilhar"));
        }

        // J18 filter checks, in the order a member meets them; a specialty in its waiting period is not taken.
        [Fact]
        public void Filtros_ChecamCadaCampoEACarenciaDaEspecialidade()
        {
            // João's filters page, used to meet every filter check in turn.
            using var s = FiltrosOutrosLocais("JOÃO PEDRO");
            Assert.Contains("Selecione um estado.", s.Executar("tap Selecione a cidade"));
            Assert.Contains("Selecione uma cidade.", s.Executar("answer OK", "tap bairro"));
            Assert.Contains("Selecione uma especialidade.", s.Executar("answer OK", "tap Procurar"));
            // With a state but no specialty, opening the city picker asks for the specialty first.
            Assert.Contains("Selecione uma especialidade", s.Executar("answer OK", "tap Selecione o estado", "tap SP", "tap Selecione a cidade"));

            var tela = s.Executar("answer OK", "tap Especialidade", "tap Endodontia");
            // Endodontia is in its waiting period for João until thirty days from today; picking
            // it shows that date and the specialty stays empty.
            Assert.Contains($"Carência: Marcações para a especialidade Endodontia permitidas a partir de {Dia(30)}", tela);
            Assert.Contains("{Selecione a especialidade} _", s.Executar("answer OK"));

            Assert.Contains("Selecione uma cidade.", s.Executar("tap Especialidade", "tap Clínico Geral", "tap Procurar"));
            // Cancelling the state picker clears the state chosen earlier, so the search asks for
            // a state again.
            Assert.Contains("Selecione um estado.", s.Executar("answer OK", "tap Selecione o estado", "tap Cancelar", "tap Procurar"));
            // An end date of yesterday is refused as earlier than the start date.
            tela = s.Executar("answer OK", "tap Selecione o estado", "tap SP", "tap Selecione a cidade", "tap São Paulo", $"type Data final {Dia(-1)}", "tap Procurar");
            Assert.Contains("A data final não pode ser menor que a data inicial.", tela);
        }

        // "Na minha cidade": the member's registered city, narrowed by a neighbourhood.
        [Fact]
        public void Filtros_NaMinhaCidadeUsamACidadeDoCadastroEOBairro()
        {
            using var s = new Sessao();
            s.Entrar("11144477735", "maria123", "ODONTO ESSENCIAL");
            var tela = s.Executar("menu", "tap Agendamento", "tap ANA SOUZA", "tap MARQUE SUA CONSULTA AQUI", "answer Na minha cidade");
            // The screen has no {uf} field in this mode, since the state comes from the member's
            // registration.
            Assert.DoesNotContain("{uf}", tela);
            tela = s.Executar("tap Especialidade", "tap Clínico Geral", "tap bairro", "tap Pinheiros", "tap Procurar");
            // Only the Pinheiros clinic is listed, with its first free slot four days ahead.
            Assert.Contains($"- CLÍNICA | OdontoVida Pinheiros | DENTISTA | Dr. Rafael Nunes | DATA | {Dia(4)} |", tela);
            Assert.DoesNotContain("Clínica Sorriso Centro", tela);
        }

        [Fact]
        public void Agenda_BeneficiarioQueNaoPodeMarcarRecebeAMensagemDoServidor()
        {
            using var s = new Sessao();
            s.Entrar("11144477735", "maria123", "ODONTO TOTAL");
            // Lucas, on the ODONTO TOTAL plan, is SUSPENSO; the server's message is shown and the
            // user stays on the agenda page.
            var tela = s.Executar("menu", "tap Agendamento", "tap LUCAS SILVA");
            Assert.Contains("Beneficiário com situação SUSPENSO: a marcação não está disponível pelo aplicativo.", tela);
            Assert.Contains("== PagAgenda", tela);
        }

        // A city with no free slot ahead: the network alert leads to the provider search or home.
        [Theory]
        [InlineData("REDE CREDENCIADA", "== PagRedeAtendimento")]
        [InlineData("INÍCIO", "== PagInicial")]
        public void Rede_SemHorariosLivresOfereceARedeCredenciadaOuOInicio(string resposta, string pagina)
        {
            using var s = FiltrosOutrosLocais("ANA SOUZA");
            var tela = s.Executar("tap Especialidade", "tap Clínico Geral", "tap Selecione o estado", "tap SP",
                "tap Selecione a cidade", "tap Campinas", "tap Procurar");
            // The alert offers the accredited network or home, and each row checks where its
            // answer leads.
            Assert.Contains("Favor acessar os telefones da Rede Credenciada", tela);
            Assert.Contains(pagina, s.Executar($"answer {resposta}"));
        }

        [Fact]
        public void Marcar_HorarioTomadoNoIntervaloMostraARecusaDoServidor()
        {
            using var s = FiltrosOutrosLocais("ANA SOUZA");
            s.Executar("tap Especialidade", "tap Clínico Geral", "tap Selecione o estado", "tap SP", "tap Selecione a cidade", "tap São Paulo",
                "tap Procurar", "tap Clínica Sorriso Centro", "tap 09:00", "tap Confirmar");
            // Between the confirm prompt and its answer, slot 7001 is handed to dependant 2 in the
            // store, so the server finds it taken.
            Horario(s, 7001)["idDependente"] = 2;
            var tela = s.Executar("answer Confirmar");
            Assert.Contains("Este horário não está mais disponível. Escolha outro horário.", tela);
            Assert.Contains("== PagAgendaRedeAtendimentoHorarios", s.Executar("answer OK"));
            // The refusal leaves slot 7001 with dependant 2; Ana's booking did not overwrite it.
            Assert.Equal(2, (int)Horario(s, 7001)["idDependente"]);
        }

        // J21 form: the pickers' order checks, their filter boxes, the region of a city that asks
        // for one (dropped with the city), and a search that finds nothing (an "&" in the name stays in it).
        [Fact]
        public void RedeAtendimento_FormularioChecaFiltraERefazARegiaoPelaCidade()
        {
            using var s = new Sessao();
            s.Entrar("11144477735", "maria123", "ODONTO ESSENCIAL");
            // City before state and neighbourhood before city are each refused.
            Assert.Contains("Selecione um estado.", s.Executar("menu", "tap Rede de Atendimento", "tap CIDADE"));
            Assert.Contains("Selecione uma cidade.", s.Executar("answer Ok", "tap BAIRRO"));

            // Text typed in the plan picker filters its list: total keeps ODONTO TOTAL and drops
            // ODONTO ESSENCIAL.
            var tela = s.Executar("answer Ok", "tap PLANO", "type Plano total");
            Assert.Contains("- ODONTO TOTAL", tela);
            Assert.DoesNotContain("- ODONTO ESSENCIAL", tela);
            s.Executar("tap ODONTO TOTAL", "tap ESTADO", "tap SP", "tap CIDADE", "type Cidade paulo", "tap São Paulo");
            // Zona Oeste narrows São Paulo to the Pinheiros clinic.
            tela = s.Executar("tap REGIÃO", "type Região oeste", "tap Zona Oeste", "tap Buscar");
            Assert.Contains("OdontoVida Pinheiros", tela);
            Assert.DoesNotContain("Clínica Sorriso Centro", tela);

            // After switching the city to Campinas, the Campinas clinic is listed, so the São
            // Paulo region no longer filters the search.
            tela = s.Executar("back", "tap CIDADE", "tap Campinas", "tap Buscar");
            Assert.Contains("- NOME | Clínica Dental Cambuí", tela);
            tela = s.Executar("back", "type NOME FANTASIA Dental&Sorriso", "tap Buscar");
            Assert.Contains("Busca sem resultados.", tela);
        }
    }
}
