/*
 * Fetches the specialties for the session token from the shared httpRequisicao, unwrapping the
 * ApiRetorno envelope into a list of Especialidade.
 */
using System;
using System.Collections.Generic;
using IxvoZa.Core.Http;
using System.Threading.Tasks;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;
using Newtonsoft.Json;
using System.Net;

namespace IxvoZa.Associado.Apis
{
    public class APIEspeciidade : APIBase
    {
        public async Task<List<Especialidade>> Especialidades()
        {
            var resp = await httpRequisicao.post("/especialidade?token=" + BaseApp.usuarioLogado.tokenSessao);
            ApiRetorno resultado = JsonConvert.DeserializeObject<ApiRetorno>(resp.conteudo);
            if (resultado.verdadeiro)
            {
                return JsonConvert.DeserializeObject<List<Especialidade>>(resultado.conteudo.ToString());
            }
            // A refusal throws the text "BadRequest" (the enum name) and drops the server's
            // message.
            throw new Exception($"{HttpStatusCode.BadRequest}");
        }
    }
}
