/*
 * Fetches the plans for the session token from the shared httpRequisicao and unwraps the
 * ApiRetorno envelope into a list of Plano.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using IxvoZa.Core.Http;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;

namespace IxvoZa.Associado.Apis
{
    public class APIPlano : APIBase
    {
        public async Task<List<Plano>> Planos()
        {
            var resp = await httpRequisicao.post("/planos?token=" + BaseApp.usuarioLogado.tokenSessao);
            ApiRetorno resultado = JsonConvert.DeserializeObject<ApiRetorno>(resp.conteudo);
            if (resultado.verdadeiro)
            {
                return JsonConvert.DeserializeObject<List<Plano>>(resultado.conteudo.ToString());
            }
            // Because of the ?? "" fallback, a refusal without a message throws with an empty
            // message.
            throw new Exception(resultado.mensagem ?? "");
        }
    }
}
