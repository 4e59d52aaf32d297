/*
 * Fetches the Uf list for the logged-in user's session token and deserializes it from the reply's
 * content.
 */
using Newtonsoft.Json;
using IxvoZa.Associado;
using IxvoZa.Core;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace IxvoZa.Associado.Apis
{
    public class APIUf : APIBase
    {
        public async Task<List<Uf>> Ufs()
        {
            var retorno = await httpRequisicao.post("/uf?token=" + BaseApp.usuarioLogado.tokenSessao);
            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(retorno.conteudo);

            if (apiRetorno.verdadeiro)
            {
                return JsonConvert.DeserializeObject<List<Uf>>(apiRetorno.conteudo.ToString());
            }
            // A refusal throws with the enum name "BadRequest", discarding the service's own
            // message.
            throw new Exception(string.Format("{0}", HttpStatusCode.BadRequest));
        }
    }
}
