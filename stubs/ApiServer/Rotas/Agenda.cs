// Replacement of the app's web API: appointment booking over the free slots ("horarios").
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using static ApiServer.Api;

namespace ApiServer.Rotas
{
    public static class Agenda
    {
        public static void Mapear(Api api)
        {
            // The member's city, from the own beneficiary's address.
            api.Svc("/informacoes", r =>
            {
                var uf = api.Item("ufs", "sigla", T(r.Eu["Uf"]));
                var cidade = api.Itens("municipios").FirstOrDefault(m => T(m["Nome"]) == T(r.Eu["Cidade"]) && I(m["ufId"]) == I(uf?["id"]))
                    ?? throw new Falha("Endereço do beneficiário não encontrado.", SemDados);
                return Ok(new JsonObject
                {
                    ["ufId"] = I(uf["id"]), ["municipioId"] = I(cidade["Id"]), ["googlePlacesApi"] = false, ["googlePlacesApiKey"] = "",
                    ["latitude"] = T(cidade["latitude"]), ["longitude"] = T(cidade["longitude"]),
                    ["nomeMunicipio"] = T(cidade["Nome"]), ["nomeUF"] = T(uf["nome"]), ["siglaUF"] = T(uf["sigla"])
                });
            });

            // Active beneficiaries may book; dataConsulta is the day of their next appointment.
            api.Svc("/marcacaoDepententes", r => Ok(new JsonArray(r.Familia.Select(d =>
            {
                var ativo = T(d["situacao"]) == "ATIVO";
                return (JsonNode)new JsonObject
                {
                    ["id"] = I(d["id"]), ["nome"] = T(d["nome"]), ["podeMarcar"] = ativo,
                    ["mensagemMarcacao"] = ativo ? null : $"Beneficiário com situação {d["situacao"]}: a marcação não está disponível pelo aplicativo.",
                    ["dataConsulta"] = Marcados(api, I(d["id"])).FirstOrDefault()?["data"]?.DeepClone()
                };
            }).ToArray())));

            api.Svc("/marcacaoEspecialidade", r =>
            {
                var dependente = r.Dependente(r.Int("idDependente"));
                return Ok(new JsonArray(Beneficiario.Especialidades(api, dependente).Select(e => (JsonNode)new JsonObject
                {
                    ["id"] = I(e["id"]), ["nome"] = T(e["nome"]), ["dataCarencia"] = Beneficiario.FimCarencia(api, dependente, I(e["id"])), ["cobParcial"] = B(e["cobParcial"])
                }).ToArray()));
            });

            api.Svc("/marcacaoUF", r => api.Listar("ufs"));

            api.Svc("/marcacaoMunicipio", r => Ok(Copias(Rede.Cidades(api, r.Int("uf"), r.Int("especialidadeId")))));

            api.Svc("/marcacaoBairro", r => Ok(Copias(Rede.Bairros(api, r.Int("municipio"), r.Int("especialidadeId")))));

            api.Svc("/marcacaoHorarios", r =>
            {
                var dependente = r.Dependente(r.Int("idDependente"));
                return Ok(new JsonArray(Marcados(api, I(dependente["id"])).Select(h =>
                {
                    var clinica = api.Item("clinicas", "Id", I(h["filialId"]));
                    return (JsonNode)new JsonObject
                    {
                        ["id"] = I(h["id"]), ["clinica"] = $"{clinica["nomeFantasia"]} - {clinica["endereco"]} - {clinica["bairro"]}",
                        ["dentista"] = T(Rede.Funcionario(clinica, I(h["funcionarioId"]))["nome"]), ["data"] = $"{h["data"]} {h["hora"]}", ["protocolo"] = T(h["protocolo"])
                    };
                }).ToArray()));
            });

            api.Svc("/desmarcar", r =>
            {
                Liberar(Horario(api, r));
                return Ok(null, "Consulta desmarcada com sucesso.");
            });

            api.Svc("/confirmarHorario", r =>
            {
                Horario(api, r)["confirmado"] = true;
                return Ok(null, "Consulta confirmada.");
            });

            // Free slots from the date range (MM-dd-yyyy), grouped by clinic, dentist and day, in the
            // city (and district) asked, at clinics of the beneficiary's plan, with the specialty.
            api.Svc("/marcarConsulta", r =>
            {
                var dependente = r.Dependente(r.Int("idDependente"));
                var (inicio, fim) = (MesDiaAno(r["dataInicial"]), MesDiaAno(r["dataFinal"]));
                var clinicas = Rede.Clinicas(api, r.Int("especialidade")).Where(c => I(c["ufId"]) == r.Int("uf") && I(c["municipioId"]) == r.Int("municipio")
                    && (r.Int("bairro") == 0 || I(c["bairroId"]) == r.Int("bairro")) && c["planos"].AsArray().Any(p => I(p) == I(dependente["idPlano"]))).ToList();
                var grupos = from h in api.Itens("horarios")
                             let dia = Data(T(h["data"]))
                             let clinica = clinicas.FirstOrDefault(c => I(c["Id"]) == I(h["filialId"]))
                             where h["idDependente"] == null && dia >= DateTime.Today && dia >= inicio && dia <= fim && clinica != null
                                   && Rede.Atende(api, Rede.Funcionario(clinica, I(h["funcionarioId"])), r.Int("especialidade"))
                             orderby dia, T(h["hora"])
                             group h by (clinica, funcionario: I(h["funcionarioId"]), data: T(h["data"]));
                return Ok(new JsonArray(grupos.Select(g => (JsonNode)new JsonObject
                {
                    ["filialId"] = I(g.Key.clinica["Id"]), ["funcionarioId"] = g.Key.funcionario, ["data"] = g.Key.data,
                    ["filialNome"] = T(g.Key.clinica["nomeFantasia"]), ["funcionarioNome"] = T(Rede.Funcionario(g.Key.clinica, g.Key.funcionario)["nome"]),
                    ["endereco"] = T(g.Key.clinica["endereco"]), ["bairro"] = T(g.Key.clinica["bairro"]), ["telefones"] = T(g.Key.clinica["telefones"]),
                    ["horariosLivres"] = string.Join(", ", g.Select(h => T(h["hora"])))
                }).ToArray()));
            });

            // The free times of one dentist at one clinic on one day (MM/dd/yyyy).
            api.Svc("/marcarConsultaHorarios", r =>
            {
                r.Dependente(r.Int("idDependente"));
                var dia = MesDiaAno(r["data"]).ToString("dd/MM/yyyy");
                return Ok(new JsonArray(api.Itens("horarios")
                    .Where(h => h["idDependente"] == null && I(h["filialId"]) == r.Int("idFilial") && I(h["funcionarioId"]) == r.Int("idFuncionario") && T(h["data"]) == dia)
                    .OrderBy(h => T(h["hora"])).Select(h => (JsonNode)new JsonObject { ["id"] = I(h["id"]), ["hora"] = T(h["hora"]) }).ToArray()));
            });

            // Books a free slot; the beneficiary's earlier appointments are cancelled (the app warns of it).
            api.Svc("/marcar", r =>
            {
                var dependente = r.Dependente(r.Int("idDependente"));
                var horario = api.Item("horarios", "id", r.Int("idHorario"));
                if (horario == null || horario["idDependente"] != null || Data(T(horario["data"])) < DateTime.Today)
                    throw new Falha("Este horário não está mais disponível. Escolha outro horário.");
                var carencia = Beneficiario.FimCarencia(api, dependente, r.Int("especialidade"));
                if (carencia != "")
                    throw new Falha($"Especialidade em carência até {carencia}.");
                foreach (var anterior in Marcados(api, I(dependente["id"])).ToList())
                    Liberar(anterior);
                horario["idDependente"] = I(dependente["id"]);
                horario["especialidadeId"] = r.Int("especialidade");
                horario["protocolo"] = $"{DateTime.Now:yyyyMMdd}{horario["id"]}";
                return Ok(null, $"Consulta marcada para {horario["data"]} às {horario["hora"]}. Protocolo {horario["protocolo"]}.");
            });
        }

        /// <summary>A beneficiary's appointments from today on, soonest first.</summary>
        private static IEnumerable<JsonObject> Marcados(Api api, int idDependente) =>
            api.Itens("horarios").Where(h => I(h["idDependente"]) == idDependente && Data(T(h["data"])) >= DateTime.Today)
                .OrderBy(h => Data(T(h["data"]))).ThenBy(h => T(h["hora"]));

        /// <summary>The slot idHorario booked by the beneficiary idDependente of the member's family.</summary>
        private static JsonObject Horario(Api api, Requisicao r)
        {
            var dependente = r.Dependente(r.Int("idDependente"));
            return Marcados(api, I(dependente["id"])).FirstOrDefault(h => I(h["id"]) == r.Int("idHorario")) ?? throw new Falha("Consulta não encontrada.", SemDados);
        }

        private static void Liberar(JsonObject horario)
        {
            horario["idDependente"] = null;
            horario["especialidadeId"] = null;
            horario["protocolo"] = null;
            horario["confirmado"] = false;
        }

        /// <summary>A date the app formats as month, day, year (any separator).</summary>
        private static DateTime MesDiaAno(string texto)
        {
            var partes = Regex.Split(texto ?? "", @"\D+");
            return partes.Length >= 3 && int.TryParse(partes[0], out var mes) && int.TryParse(partes[1], out var dia) && int.TryParse(partes[2], out var ano)
                ? new DateTime(ano, mes, dia) : DateTime.MinValue;
        }
    }
}
