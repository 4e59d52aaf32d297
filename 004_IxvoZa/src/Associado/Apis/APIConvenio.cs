/*
 * Fetches the agreements offered to the logged member with the session token. A success with no
 * content gives an empty list, and a failure throws with the server's message.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;
using Newtonsoft.Json;

namespace IxvoZa.Associado.Apis
{
    public class APIConvenio : APIBase
    {
        /// <summary>
        /// Convênios oferecidos ao associado
        /// </summary>
        public async Task<List<Convenio>> Convenios()
        {
            var result = await httpRequisicao.post($"/convenio?token={BaseApp.usuarioLogado.tokenSessao}");

            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

            if (apiRetorno.verdadeiro)
            {
                // The null check means an empty success returns an empty list, never null.
                return apiRetorno.conteudo == null ? new List<Convenio>() : JsonConvert.DeserializeObject<List<Convenio>>(apiRetorno.conteudo.ToString());
            }
            throw new Exception(apiRetorno.mensagem);
        }
    }
}
