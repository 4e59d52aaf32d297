// Replacement of the app's web API: support tickets, their messages and attachments.
using System.Text.Json.Nodes;
using static ApiServer.Api;

namespace ApiServer.Rotas
{
    public static class Chamados
    {
        public static void Mapear(Api api)
        {
            // The logged member's tickets, newest first (messages and files stay out of the list);
            // none is told as a refusal with no data.
            api.Svc("/chamadosrecuperacao", r =>
            {
                var cpf = T(r.Sessao["cpf"]);
                if (!api.Itens("chamados").Any(c => T(c["cpf"]) == cpf))
                    throw new Falha("Nenhum chamado encontrado.", SemDados);
                return Ok(new JsonArray(api.Itens("chamados").Where(c => T(c["cpf"]) == cpf).Reverse().Select(c =>
                {
                    var copia = (JsonObject)c.DeepClone();
                    copia.Remove("mensagens");
                    copia.Remove("arquivos");
                    return (JsonNode)copia;
                }).ToArray()));
            });

            api.Svc("/chamadosassunto", r => api.Listar("chamadoAssuntos"));

            api.Svc("/chamadosmensagemrecuperacao", r => Ok(Chamado(api, r, r.Int("crmId"))["mensagens"]));

            api.Svc("/chamadosinclusao", r =>
            {
                var assunto = api.Item("chamadoAssuntos", "id", r.Int("assuntoid")) ?? throw new Falha("Assunto não encontrado.");
                var detalhado = assunto["assuntosDetalhados"].AsArray().FirstOrDefault(d => I(d["id"]) == r.Int("assuntodetalhadoid")) ?? throw new Falha("Assunto detalhado não encontrado.");
                if (string.IsNullOrWhiteSpace(r["mensagem"]))
                    throw new Falha("Por favor, digite a mensagem.");
                var id = api.ProximoId("chamados");
                var protocolo = $"{DateTime.Now:yyyyMMdd}{id:D4}";
                api.Lista("chamados").Add(new JsonObject
                {
                    ["id"] = id, ["protocolo"] = protocolo, ["cpf"] = T(r.Sessao["cpf"]), ["assuntoId"] = I(assunto["id"]), ["assunto"] = T(assunto["descricao"]),
                    ["assuntoDetalhadoId"] = I(detalhado["id"]), ["assuntoDetalhado"] = T(detalhado["descricao"]), ["data"] = Agora("dd/MM/yyyy"),
                    ["situacao"] = "Não aberto", ["situacaoId"] = "1", ["mensagens"] = new JsonArray(Mensagem(r, r["mensagem"])), ["arquivos"] = new JsonArray()
                });
                return Ok(null, $"Chamado aberto com sucesso. Protocolo {protocolo}.");
            });

            // The app takes only this exact success text as success.
            api.Svc("/chamadosmensagem", r =>
            {
                var chamado = Chamado(api, r, r.Int("crmId"));
                if (T(chamado["protocolo"]) != r["protocolo"])
                    throw new Falha("Protocolo não confere com o chamado.");
                if (T(chamado["situacaoId"]) == "3")
                    throw new Falha("Chamado fechado não recebe novas mensagens.");
                if (string.IsNullOrWhiteSpace(r["descricao"]))
                    throw new Falha("Por favor, digite a mensagem.");
                chamado["mensagens"].AsArray().Add(Mensagem(r, r["descricao"]));
                return Ok(null, "Mensagem cadastrada com sucesso.");
            });

            api.Svc("/chamadosUploadArquivo", r =>
            {
                var chamado = Chamado(api, r, r.Int("idChamado"));
                byte[] conteudo;
                try
                {
                    conteudo = Convert.FromBase64String(r["arquivoconteudo"] ?? "");
                }
                catch (FormatException)
                {
                    throw new Falha("Arquivo inválido.");
                }
                if (conteudo.Length == 0)
                    throw new Falha("Arquivo inválido.");
                chamado["arquivos"].AsArray().Add(new JsonObject { ["nome"] = r["arquivonome"], ["tamanho"] = conteudo.Length, ["conteudo"] = r["arquivoconteudo"], ["data"] = Agora() });
                return Ok(null, "Arquivo anexado com sucesso.");
            });
        }

        /// <summary>One of the logged member's tickets.</summary>
        private static JsonObject Chamado(Api api, Requisicao r, int id)
        {
            var cpf = T(r.Sessao["cpf"]);
            return api.Itens("chamados").FirstOrDefault(c => I(c["id"]) == id && T(c["cpf"]) == cpf) ?? throw new Falha("Chamado não encontrado.", SemDados);
        }

        private static JsonObject Mensagem(Requisicao r, string texto) =>
            new() { ["data"] = Agora("dd/MM/yyyy HH:mm"), ["mensagem"] = texto.Trim(), ["responsavel"] = T(r.Eu["nome"]) };
    }
}
