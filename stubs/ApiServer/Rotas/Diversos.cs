// Replacement of the app's web API: clinical record, ratings, service token, IR, files, LGPD, surveys and the rest.
using System.Text.Json.Nodes;
using static ApiServer.Api;

namespace ApiServer.Rotas
{
    public static class Diversos
    {
        public static void Mapear(Api api)
        {
            api.Svc("/acessoTela", r =>
            {
                api.Lista("acessos").Add(new JsonObject { ["cpf"] = T(r.Sessao["cpf"]), ["tela"] = r.Int("tela"), ["data"] = Agora() });
                return Ok(null);
            });

            // The app asks for a rating again once qtdMeses have passed since the last one (-1: only the first time).
            api.Svc("/exigeEnvioAvaliacaoApp", r =>
            {
                var ultimo = r.Usuario["dataUltimaAvaliacaoApp"];
                var meses = r.Int("qtdMeses");
                return Ok(new JsonObject
                {
                    ["liberarEnvio"] = ultimo == null || (meses >= 0 && Data(T(ultimo)).AddMonths(meses) <= DateTime.Now),
                    ["dataUltimoEnvio"] = ultimo?.DeepClone()
                });
            });

            api.Svc("/salvarDadosAvaliacaoAppUsuario", r =>
            {
                r.Usuario["dataUltimaAvaliacaoApp"] = Agora("s");
                return Ok(null, r.Bool("reenvio") ? "Obrigado por avaliar novamente." : "Obrigado pela avaliação.");
            });

            api.Svc("/buscaServicoQueNaoRecebePushAvaliacao", r => api.Listar("servicosSemPushAvaliacao"));

            // Clinical record of a beneficiary (by CPF when given, else by id); the app sends no token.
            api.V2("GET", "/dependentes/fichaclinica", r =>
            {
                var cpf = Digitos(r["cpfDependente"]);
                var ids = api.Itens("dependentes").Where(d => cpf != "" ? T(d["cpf"]) == cpf : I(d["id"]) == r.Int("idDependente")).Select(d => I(d["id"])).ToList();
                if (ids.Count == 0)
                    throw new Falha("Beneficiário não encontrado.", SemDados);
                var procedimentos = api.Itens("procedimentos").Where(p => ids.Contains(I(p["idDependente"]))).ToList();
                return Ok(new JsonObject { ["Pendentes"] = Copias(procedimentos.Where(p => B(p["Pendente"]))), ["Realizados"] = Copias(procedimentos.Where(p => !B(p["Pendente"]))) });
            }, livre: true);

            // Rating a done procedure marks it rated; a second rating is refused by status (API.md §4).
            api.V2("POST", "/consulta", r =>
            {
                var consulta = api.Item("procedimentos", "codigoConsulta", r.Int("ConsultaId"));
                if (consulta == null || B(consulta["Pendente"]) || !r.Familia.Any(d => I(d["id"]) == I(consulta["idDependente"])))
                    throw new Falha("Consulta não encontrada.", status: 404);
                if (I(consulta["avaliacao"]) > 0 || consulta["foiAtendido"] != null)
                    throw new Falha("Erro: Consulta já avaliada.", status: 400);
                consulta["avaliacao"] = r.Int("Avaliacao");
                consulta["comentarioAvaliacao"] = r["ComentarioAvaliacao"];
                consulta["foiAtendido"] = r.Int("FoiAtendido");
                return Ok(null, "Avaliação registrada.");
            });

            api.V2("POST", "/PerguntasApp/pergunta", r => Ok(Copias(api.Itens("perguntas").Where(p => T(p["idTBanner"]) == r["IdBanner"]))));

            api.V2("POST", "/PerguntasApp/resposta", r =>
            {
                foreach (var resposta in (r.Corpo as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                {
                    var copia = (JsonObject)resposta.DeepClone();
                    copia.Remove("Token");
                    copia["cpf"] = T(r.Sessao["cpf"]);
                    api.Lista("respostas").Add(copia);
                }
                return Ok(null, "Respostas registradas.");
            });

            // The beneficiary's latest service token, with the server's clock for the countdown.
            api.Svc("/buscaTokenAtendimento", r =>
            {
                var dependente = r.Dependente(r.Int("codigoDependente"));
                if (api.Itens("tokensAtendimento").LastOrDefault(t => I(t["idDependente"]) == I(dependente["id"]))?.DeepClone() is not JsonObject token)
                    return Ok(null, "Nenhum token gerado.");
                token["dataHoraAtual"] = Agora();
                return Ok(token);
            });

            api.Svc("/geraTokenAtendimento", r =>
            {
                var dependente = r.Dependente(r.Int("codigoDependente"));
                var token = new JsonObject
                {
                    ["id"] = api.ProximoId("tokensAtendimento"), ["idDependente"] = I(dependente["id"]), ["dataCadastro"] = Agora(), ["usuarioCadastro"] = r.Associado,
                    ["token"] = Random.Shared.Next(100000, 1000000).ToString(), ["telefone"] = "", ["meioEnvioToken"] = 1,
                    ["tempoValidadeTokenAppAssociado"] = I(api.Dados["validadeTokenAtendimentoMinutos"])
                };
                api.Lista("tokensAtendimento").Add(token);
                return Ok(token, "Token gerado com sucesso.");
            });

            // Income-tax statements of the current contract: the years, then one year's document (PDF, base64).
            api.Svc("/impostoAno", r =>
            {
                var anos = api.Itens("impostoRenda").Where(i => I(i["associado"]) == r.Associado).Select(i => (JsonNode)T(i["ano"])).OrderByDescending(T).ToArray();
                return anos.Length == 0 ? Ok(null, "Nenhuma informação para listagem") : Ok(new JsonArray(anos));
            });

            api.Svc("/imposto", r =>
            {
                var ir = api.Itens("impostoRenda").FirstOrDefault(i => I(i["associado"]) == r.Associado && T(i["ano"]) == r["ano"])
                    ?? throw new Falha($"Informe de rendimentos de {r["ano"]} não encontrado.", SemDados);
                return Ok(T(ir["documento"]));
            });

            api.Svc("/buscaArquivosUtilitarios", r => api.Listar("arquivos"));

            // LGPD terms: the current version, the member's acceptance, and whether it must be renewed.
            api.Svc("/recuperarDadosLgpd", r => Ok(api.Dados["lgpd"]), livre: true);

            api.Svc("/exigeAtualizarTermoLgpd", r => Ok(T(r.Usuario["lgpd"]?["versao"]) != T(api.Dados["lgpd"]["versao"])));

            api.Svc("/recuperarDadosLgpdUsuario", r => Ok(r.Usuario["lgpd"]));

            api.Svc("/salvarDadosLgpdUsuario", r =>
            {
                r.Usuario["lgpd"] = new JsonObject { ["dataAceite"] = Agora("s"), ["versao"] = T(api.Dados["lgpd"]["versao"]) };
                return Ok(null, "Termo aceito.");
            });

            api.Svc("/imagensCarrossel", r => Ok(Copias(api.Itens("imagensCarrossel")
                .Where(i => B(i["ativo"]) && B(i["ExibeAPP"]) && B(i["exibirAssociado"]) && i["dataExclusao"] == null))));

            api.Svc("/contato", r => api.Listar("contatosOperadora"));

            api.Svc("/convenio", r => api.Listar("convenios"));
        }
    }
}
